/*
 * Checks that a SettingsController constructor stamps InstallDate only when it still holds the
 * MinValue sentinel, turns IsDemo on, and leaves SettingsNeedUpgraded false.
 */
using System;
using SQLDataDictionary.Controllers;
using SQLDataDictionary.Properties;
using Xunit;

namespace SQLDataDictionary.Tests
{
    public class StartTests
    {
        [Fact]
        public void SettingsAtStartRecordTheInstallDateOnceAndKeepTheDemoOn()
        {
            Settings.Default.InstallDate = DateTime.MinValue;
            Settings.Default.IsDemo = false;

            new SettingsController();
            var installed = Settings.Default.InstallDate;
            // The second construction must not change the date recorded by the first.
            new SettingsController();

            Assert.NotEqual(DateTime.MinValue, installed);
            Assert.Equal(installed, Settings.Default.InstallDate);
            Assert.True(Settings.Default.IsDemo);
            Assert.False(Settings.Default.SettingsNeedUpgraded);
        }
    }
}
