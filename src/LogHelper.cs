/*
 * Appends timestamped lines to text logs. The single-argument overloads write to Logs\ixvevio.log
 * under the user's application data folder, and only when the Mode setting is on. The path
 * overloads always write to Installer.txt in the given folder. The exception overloads first
 * flatten the inner-exception chain into one message, and a single lock covers both files so
 * concurrent writers in the process do not interleave.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Application = System.Windows.Application;

namespace gartetia.VirtualPrinter.App {
    public static class LogHelper {
        private static object thisLock = new object();

        public static void Log(Exception exception)
        {
            var message = " ## Exception: ";
            // An exception A with inner B yields " ## Exception: A; ## InnerException: B; ##
            // InnerException: ", so the label is repeated after the last message.
            while (exception != null) {
                message = message + exception.Message + "; ## InnerException: ";
                exception = exception.InnerException;
            }
            Log(message);
        }

        public static void Log(Exception exception,string path)
        {
            var message = " ## Exception: ";
            while (exception != null)
            {
                message = message + exception.Message + "; ## InnerException: ";
                exception = exception.InnerException;
            }
            Log(message,path);
        }

        public static void Log(string msg,string path)
        {
            var filePath = Path.Combine(path, "Installer.txt");
            lock (thisLock) {
                // The writer opens in append mode and creates the file if it is absent, but the
                // folder must already exist.
                using (var sw = new StreamWriter(filePath, true)) {
                    sw.Write($"{DateTime.Now} - {msg}{Environment.NewLine}");
                    sw.Flush();
                }
            }
        }

        public static void Log(string msg)
        {
            // Logging happens only when the Mode appSettings value is present and its ToBool()
            // result is true; otherwise the call does nothing.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["Mode"]) && ConfigurationManager.AppSettings["Mode"].ToBool()) {
                var userPath = global::System.Windows.Forms.Application.UserAppDataPath;
                // The Logs folder is created on first use because StreamWriter does not create
                // folders.
                if (!Directory.Exists(Path.Combine(userPath, "Logs"))) {
                    Directory.CreateDirectory(Path.Combine(userPath, "Logs"));
                }
                var path = Path.Combine(userPath, "Logs\\ixvevio.log");
                lock (thisLock) {
                    using (var sw = new StreamWriter(path, true)) {
                        sw.Write($"{DateTime.Now} - {msg}{Environment.NewLine}");
                        sw.Flush();
                    }
                }
            }
        }
    }
}
