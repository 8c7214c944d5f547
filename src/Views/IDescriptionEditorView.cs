/*
 * Exposes the connection string and descriptions model that a description editor view supplies.
 */
using SQLDataDictionary.Models;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
    public interface IDescriptionEditorView : IView
    {
        string ConnectionString { get; }
        IDescriptionsModel Model { get; }
    }
}
