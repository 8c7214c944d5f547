/*
 * Installs handlers for unhandled exceptions on any thread and on the Windows Forms UI thread. It
 * shows the innermost exception on the registered main view, then ends the process with exit code
 * -1. Until RegisterView runs, the view is null and the process simply exits.
 */
using SQLDataDictionary.Views;
using System;
using System.Threading;
using System.Windows.Forms;

namespace SQLDataDictionary.Controllers
{
    public class ErrorController
    {
        IMainView view;

        public ErrorController()
        {
            // Set up exception handling
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler((sender, e) => HandleException(e.ExceptionObject as Exception));
            Application.ThreadException +=
                new ThreadExceptionEventHandler((sender, e) => HandleException(e.Exception));
        }

        private void HandleException(Exception ex)
        {
            // If ExceptionObject is not an Exception, ex is null and the loop throws. The empty
            // catch absorbs that, and any ShowException failure, so the exit still happens.
            try
            {
                // Show the most inner exception
                while (ex.InnerException != null)
                    ex = ex.InnerException;

                // Pass the exception to the main view
                view?.ShowException(ex);
            }
            catch
            {
            }
            finally
            {
                // Close the application
                Environment.Exit(-1);
            }
        }

        public void RegisterView(IMainView view)
        {
            this.view = view;
        }
    }
}
