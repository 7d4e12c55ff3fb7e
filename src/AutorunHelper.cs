using System;
using System.Windows;

using Microsoft.Win32;

namespace gartetia.VirtualPrinter.App {
    public static class AutorunHelper {
        public static void AddToStartup(string path)
        {
            LogHelper.Log("Adding gartetia virtual printer to Startup",path);
            RegistryKey reg_key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            reg_key.SetValue("gartetia virtual printer", path, RegistryValueKind.String);
        }
    }
}
