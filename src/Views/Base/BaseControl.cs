using System.Windows.Forms;

namespace SQLDataDictionary.Views.Base
{
    /// <summary>
    /// The base of the views hosted in the main window's right-hand panel.
    /// </summary>
    public class BaseControl : UserControl
    {
    }
}
