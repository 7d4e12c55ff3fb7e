/*
 * Reads the Windows machine GUID from the registry and stores or reads named values. Going by the
 * code, those values live in the application settings through ConfigHelper rather than in the
 * registry. NetHelper and LicenseHelper use the machine GUID to tie tokens and keys to this
 * computer.
 */
using System;
using Microsoft.Win32;

namespace gartetia.VirtualPrinter.App {
    public static class RegistryHelper {
        private static object thisLock = new object();

        public static string GetMachineGuid()
        {
            var result = string.Empty;
            var keyPath = @"SOFTWARE\Microsoft\Cryptography";
            var name = @"MachineGuid";
            // Both the 32-bit and 64-bit registry views are read. The 32-bit value wins when it is
            // non-blank, and blanks in both give an empty string.
            var result1 = ReadRegistry32(keyPath, name);
            var result2 = ReadRegistry64(keyPath, name);
            if (!string.IsNullOrWhiteSpace( result1)) {
                result = result1;
            }
            else if (!string.IsNullOrWhiteSpace(result2)) {
                result =  result2;
            }
            return result;
        }

        public static bool InsertValue(string keyName, string value)
        {
            try {
                // Clearing before adding saves the settings twice; an exception from either step
                // is logged and returns false.
                ConfigHelper.RemoveSetting(keyName);
                ConfigHelper.AddSetting(keyName, value);
                return true;
            }
            catch (Exception ex) {
                LogHelper.Log(ex);
            }
            return false;
        }

        public static bool GetValue(string key,ref string value)
        {
            try {
                // On failure the ref value keeps whatever the caller passed in.
                value = ConfigHelper.ReadSetting(key);
                return true;
            }
            catch (Exception ex) {
                LogHelper.Log(ex);
            }
            return false;
        }

        private static string ReadRegistry32(string path, string key)
        {
            return ReadRegistry(path, key, RegistryView.Registry32);
        }

        private static string ReadRegistry64(string path, string key)
        {
            return ReadRegistry(path, key, RegistryView.Registry64);
        }

        private static string ReadRegistry(string path, string key, RegistryView view)
        {
            var result = string.Empty;
            // A missing subkey leaves the result as an empty string.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (var sk = baseKey.OpenSubKey(path)) {
                if (sk != null) {
                    // A missing value makes GetValue return null, so the result can be null; a
                    // value that is not a string makes the cast throw.
                    result = (string)sk.GetValue(key);
                }
            }
            return result;
        }
    }
}
