using System.Windows.Forms;

namespace SQLDataDictionary.Views.Base
{
    /// <summary>
    /// The base of the program's windows.
    /// </summary>
    public class BaseForm : Form
    {
    }
}
