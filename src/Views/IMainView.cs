/*
 * Extends the base view contract so the main view can display exceptions.
 */
using System;
using SQLDataDictionary.Views.Base;

namespace SQLDataDictionary.Views
{
    public interface IMainView : IView
    {
        void ShowException(Exception ex);
    }
}
