/*
 * A thin wrapper over the application's Settings.Default store that reads values as strings and
 * saves to disk after every change.
 */
using gartetia.VirtualPrinter.App.Properties;

namespace gartetia.VirtualPrinter.App
{
    public static class ConfigHelper
    {
        public static string ReadSetting(string key)
        {
            // An unknown key makes the indexer throw, and a null value makes ToString throw;
            // RegistryHelper.GetValue catches both.
            return Settings.Default[key].ToString();
        }

        public static void AddSetting(string key, string value)
        {
            Settings.Default[key] = value;
            Settings.Default.Save();
        }

        public static void RemoveSetting(string key)
        {
            Settings.Default[key] = string.Empty;
            Settings.Default.Save();
        }
    }
}
