/*
 * Watches one folder for newly created files, waits until each file is no longer held open
 * elsewhere, then passes its path to ProcessorHelper.Process. StartMonitor and StopMonitor share
 * the watcher field. Each new file is polled on the watcher's own event thread.
 */
using System;
using System.IO;
using System.Threading;

namespace gartetia.VirtualPrinter.App
{
    public class MonitorHelper
    {
        private FileSystemWatcher watcher = null;

        public void StartMonitor(string path)
        {
            LogHelper.Log($"Start monitor: {path}");
            // The folder is created first because the watcher constructor rejects a directory that
            // does not exist; a folder that already exists is left as it is.
            Directory.CreateDirectory(path);
            this.watcher = new FileSystemWatcher(path);
            this.watcher.NotifyFilter = NotifyFilters.FileName;
            this.watcher.Created += this.OnCreated;
            this.watcher.EnableRaisingEvents = true;
        }

        public void StopMonitor()
        {
            // With the field null, a repeated call, or one made before StartMonitor, does nothing.
            if (this.watcher != null)
            {
                LogHelper.Log("Stop monitor");
                this.watcher.EnableRaisingEvents = false;
                this.watcher.Dispose();
                this.watcher = null;
            }
        }

        /// <summary>
        /// The printer is still writing the file while it holds it open; it is handed on once it
        /// can be opened for reading without sharing.
        /// </summary>
        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            try
            {
                // A file that has vanished also gives false, since FileNotFoundException is an
                // IOException, so the Exists check below ends the wait.
                while (!CanOpenAlone(e.FullPath))
                {
                    if (!File.Exists(e.FullPath))
                    {
                        return;
                    }
                    Thread.Sleep(500);
                }
                ProcessorHelper.Process(e.FullPath);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }

        private static bool CanOpenAlone(string path)
        {
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
