/*
 * Startup hooks both unhandled-exception routes to ExceptionHandler, ends any other running
 * process named "ixvevio", scans the command line for a settings flag and then constructs
 * MainWindow with that flag. If registering the handlers or listing the processes fails, the
 * process exits with code 0 before any window is built. If ending one particular process fails,
 * that failure is only logged and the loop moves on.
 */
using System;
using System.Linq;
using System.Windows;

using gartetia.VirtualPrinter.App.Models;

namespace gartetia.VirtualPrinter.App {
    public partial class App : Application {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                AppDomain.CurrentDomain.UnhandledException +=
                    (s, ex) =>
                        ExceptionHandler.DispatcherGeneralUnhandledException(
                            (Exception)ex.ExceptionObject,
                            ((Exception)ex.ExceptionObject).Message);
                Current.DispatcherUnhandledException += ExceptionHandler.DispatcherUnhandledException;

                // The current process id is excluded, so the starting instance never ends itself.
                var procs = from p in System.Diagnostics.Process.GetProcessesByName("ixvevio")
                            where p.Id != System.Diagnostics.Process.GetCurrentProcess().Id
                            select p;
                foreach (var p in procs) {
                    try {
                        p.Kill();
                    }
                    catch (Exception ex) {
                        LogHelper.Log(ex);
                    }
                }
            }
            catch {
                Environment.Exit(0);
            }

            var showSettings = false;
            var commandlineArgs = Environment.GetCommandLineArgs();
            // Every argument is checked, including the executable path at index 0; "-i" or "-s"
            // anywhere turns showSettings on.
            for (var i = 0; i != commandlineArgs.Length; ++i) {
                if (commandlineArgs[i] == "-i" || commandlineArgs[i] == "-s") {
                    showSettings = true;
                }
            }

            new MainWindow(showSettings);
        }
    }
}
