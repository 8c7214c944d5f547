/*
 * Calls RegisterEvents on the editor view's model with the view's connection string, once at
 * construction.
 */
using SQLDataDictionary.Builders;
using SQLDataDictionary.Views;

namespace SQLDataDictionary.Controllers
{
    public class DescriptionController
    {
        public DescriptionController(IDescriptionEditorView view)
        {
            view.Model.RegisterEvents(view.ConnectionString);
        }
    }
}
