/*
 * Gives the program one shared set of four user-scoped settings. Each property reads and writes
 * the base class's indexer under its own name, and a value never saved comes from its
 * DefaultSettingValue attribute.
 */
using System;
using System.Configuration;

namespace SQLDataDictionary.Properties
{
    /// <summary>
    /// The user's settings, kept per user and version (see Settings.settings).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access to it is locked, and every caller of
        /// Default gets this same wrapper.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowTips
        {
            get { return (bool)this["ShowTips"]; }
            set { this["ShowTips"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsDemo
        {
            get { return (bool)this["IsDemo"]; }
            set { this["IsDemo"] = value; }
        }

        /// <summary>
        /// The default parses to DateTime.MinValue, which is what InstallDate reads back until a
        /// date is stored.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0001-01-01")]
        public DateTime InstallDate
        {
            get { return (DateTime)this["InstallDate"]; }
            set { this["InstallDate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SettingsNeedUpgraded
        {
            get { return (bool)this["SettingsNeedUpgraded"]; }
            set { this["SettingsNeedUpgraded"] = value; }
        }
    }
}
