/*
 * Shows Factory.NagView over the main form when Settings.Default.IsDemo is true at construction. A
 * view that is not a Form passes null as the owner.
 */
using SQLDataDictionary.Properties;
using SQLDataDictionary.Views;
using System.Windows.Forms;

namespace SQLDataDictionary.Controllers
{
    public class NagController
    {
        public NagController(IMainView view)
        {
            if (Settings.Default.IsDemo)
            {
                Factory.NagView.Show(view as Form);
            }
        }
    }
}
