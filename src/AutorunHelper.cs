/*
 * Registers an executable path to start at Windows logon by writing it under the machine-wide Run
 * key in HKEY_LOCAL_MACHINE, which normally needs administrator rights.
 */
using System;
using System.Windows;

using Microsoft.Win32;

namespace gartetia.VirtualPrinter.App {
    public static class AutorunHelper {
        public static void AddToStartup(string path)
        {
            LogHelper.Log("Adding gartetia virtual printer to Startup",path);
            using (RegistryKey runKey = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run")) {
                // SetValue replaces any earlier value of the same name, so repeated calls leave a
                // single entry.
                runKey.SetValue("gartetia virtual printer", path, RegistryValueKind.String);
            }
        }
    }
}
