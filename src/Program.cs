using System;
using System.Windows.Forms;
using SQLDataDictionary.Controllers;
using SQLDataDictionary.Views;

namespace SQLDataDictionary
{
    /// <summary>
    /// Prepares the settings and error handling, shows the evaluation reminder and runs the main
    /// window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            new SettingsController();
            var errorController = new ErrorController();
            var mainForm = new MainForm();
            errorController.RegisterView(mainForm);
            new NagController(mainForm);

            Application.Run(mainForm);
        }
    }
}
