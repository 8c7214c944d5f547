using SQLDataDictionary.Properties;
using System;
using System.Configuration;
using System.IO;

namespace SQLDataDictionary.Controllers
{
    /// <summary>
    /// Prepares user settings at startup: recovers from a corrupt file, upgrades, records install
    /// date and sets demo mode.
    /// </summary>
    public class SettingsController
    {
        public SettingsController()
        {
            //Check user settings file can be read otherwise delete
            try
            {
                // Opening the per-user config throws if the file cannot be parsed, which lets the
                // corrupt file be found.
                System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
            }
            catch (ConfigurationErrorsException ex)
            {
                //Delete the file, will be created when the settings are saved
                File.Delete(ex.Filename);
            }

            //Upgrade settings from the previous version instead of resetting them
            if (Settings.Default.SettingsNeedUpgraded)
            {
                // Copies values from the previous version's settings; the flag stops this
                // repeating on later starts.
                Settings.Default.Upgrade();
                Settings.Default.SettingsNeedUpgraded = false;
                Settings.Default.Save();
            }

            //Set the install date
            if (Settings.Default.InstallDate == DateTime.MinValue)
            {
                // MinValue means never set, so the install date is recorded only on first run.
                Settings.Default.InstallDate = DateTime.Now;
                Settings.Default.Save();
            }

            //Initially a demo until validated
            Settings.Default.IsDemo = true;
        }
    }
}
