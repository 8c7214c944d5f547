/*
 * Defines a view that is shown over a given parent Windows Forms form.
 */
using System.Windows.Forms;

namespace SQLDataDictionary.Views
{
    public interface INagView
    {
        void Show(Form parentView);
    }
}
