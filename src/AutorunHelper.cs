using System;
using System.Windows;

using Microsoft.Win32;

namespace gartetia.VirtualPrinter.App {
    public static class AutorunHelper {
        public static void AddToStartup(string path)
        {
            LogHelper.Log("Adding gartetia virtual printer to Startup",path);
            using (RegistryKey reg_key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run")) {
                reg_key.SetValue("gartetia virtual printer", path, RegistryValueKind.String);
            }
        }
    }
}
