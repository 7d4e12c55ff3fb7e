/*
 * Derives a registration key by encrypting the machine GUID with CryptographyHelper. When the key
 * a user enters matches it, ignoring letter case, the key is stored as the RegKey setting.
 */
namespace gartetia.VirtualPrinter.App {
    public static class LicenseHelper {
        public static string GetKey()
        {
            return GetKey(RegistryHelper.GetMachineGuid());
        }

        public static string GetKey(string machineId)
        {
            return CryptographyHelper.Encrypt(machineId);
        }

        public static string CleanRegKey(string value)
        {
            return value;
        }

        public static bool Register(string regKeyInput)
        {
            var result = false;
            var regKey = GetKey();
            // Only a match that differs at most in letter case saves the key; otherwise nothing is
            // stored and false is returned.
            if (regKey.Equals(regKeyInput, System.StringComparison.OrdinalIgnoreCase)) {
                ConfigHelper.AddSetting("RegKey", regKey);
                result = true;
            }
            return result;
        }

        public static bool Validate()
        {
            return true;
        }
    }
}
