/*
 * A window that lives in the system tray. A NotifyIcon with a Show/Exit menu and a double-click
 * action brings it back. ShowPanel picks the content: the Login control unless the license check,
 * the registry token and the server check all pass; otherwise it starts the folder monitor, shows
 * the Logout control and hides. The monitor field is shared by ShowPanel, StopMonitor, the Exit
 * menu and Dispose. Closing the window only hides it; the Exit menu item ends the process.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.IO;
using System.Drawing;
using Forms = System.Windows.Forms;

namespace gartetia.VirtualPrinter.App
{
    public partial class MainWindow : Window, IDisposable
    {
        private Forms.NotifyIcon notifyIcon = null;
        /// <summary>
        /// This holds the watcher over the Temp folder. It is set only by StartProcess and stopped
        /// by StopMonitor.
        /// </summary>
        private MonitorHelper monitor = null;
        private Forms.ContextMenu menu = null;

        /// <summary>
        /// With showWindow false the window stays hidden unless a login is needed and the user
        /// asks to see it.
        /// </summary>
        public MainWindow(bool showWindow = true)
        {
            this.InitializeComponent();

            var iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/ixvevio;component/favicon.ico"))?.Stream;

            this.notifyIcon = new Forms.NotifyIcon
            {
                Icon = new Icon(iconStream),
                Visible = true
            };
            this.notifyIcon.BalloonTipIcon = Forms.ToolTipIcon.Info;
            this.notifyIcon.BalloonTipText = "gartetia virtual printer";
            this.notifyIcon.BalloonTipTitle = "gartetia";
            this.notifyIcon.ShowBalloonTip(600);
            this.notifyIcon.Text = "gartetia virtual printer";
            this.notifyIcon.Visible = true;

            // A double-click forces the window visible even if it started hidden.
            this.notifyIcon.DoubleClick += (sender, args) =>
            {
                this.ShowFocus(true);
            };

            // ShowPanel runs before CreateMenu, so a window shown here has no tray menu until this
            // constructor finishes.
            this.ShowPanel(showWindow);

            this.CreateMenu();
        }

        private void CreateMenu()
        {
            menu = new Forms.ContextMenu();
            var menuItemShow = new Forms.MenuItem("Show");
            menuItemShow.DefaultItem = true;
            menuItemShow.Click += this.OnMenuItemShowClick;
            menu.MenuItems.Add(menuItemShow);
            var menuItemExit = new Forms.MenuItem("Exit");
            menuItemExit.Click += this.OnMenuItemExitClick;
            menu.MenuItems.Add(menuItemExit);
            this.notifyIcon.ContextMenu = menu;
        }

        private void OnMenuItemExitClick(object sender, EventArgs e)
        {
            this.StopMonitor();
            this.notifyIcon.Visible = false;
            this.notifyIcon.Dispose();
            // The process ends outright, because Window_Closing cancels every normal close.
            Environment.Exit(0);
        }

        private void OnMenuItemShowClick(object sender, EventArgs e)
        {
            this.ShowFocus(true);
        }

        public void ShowPanel(bool showWindow)
        {
            // The old monitor is stopped first, so rebuilding the panel never leaves one running
            // beside a new one.
            this.StopMonitor();

            this.WorkPanel.Children.Clear();
            if (LicenseHelper.Validate())
            {
                string token = string.Empty;
                // There are four paths to the Login control: an invalid license, a failed registry
                // read, an empty token, or a token the server rejects.
                if (RegistryHelper.GetValue("Token", ref token))
                {
                    if (string.IsNullOrEmpty(token))
                    {
                        this.WorkPanel.Children.Add(new Login());
                        this.ShowFocus(showWindow);
                        return;
                    }
                    if (!NetHelper.CheckLogin(token))
                    {
                        this.WorkPanel.Children.Add(new Login());
                        this.ShowFocus(showWindow);
                        return;
                    }
                    // The monitor starts only after the token passes both checks. The window then
                    // hides even when showWindow is true.
                    this.StartProcess();

                    string userName = string.Empty;
                    RegistryHelper.GetValue("User", ref userName);
                    this.WorkPanel.Children.Add(new Logout(userName));
                    this.Hide();
                    return;
                }
                else
                {
                    this.WorkPanel.Children.Add(new Login());
                    this.ShowFocus(showWindow);
                    return;
                }
            }
            else
            {
                this.WorkPanel.Children.Add(new Login());
                this.ShowFocus(showWindow);
                return;
            }
        }

        public void StopMonitor()
        {
            if (monitor != null)
            {
                monitor.StopMonitor();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Canceling the close keeps the process and tray icon alive. Double-click or Show
            // brings the window back.
            e.Cancel = true;
            this.Hide();
            this.ShowInTaskbar = false;
        }

        private void StartProcess()
        {
            try
            {
                LogHelper.Log("Starting Processor");
                this.monitor = new MonitorHelper();
                // Print files are watched in a Temp folder under the application's base directory.
                this.monitor.StartMonitor(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp"));
            }
            catch (Exception ex)
            {
                // A failed start is reported and logged, but ShowPanel still goes on to show the
                // Logout view.
                MessageBox.Show(ex.Message, "gartetia virtual printer", MessageBoxButton.OK, MessageBoxImage.Hand);
                LogHelper.Log(ex);
            }
        }

        /// <summary>
        /// Does nothing when showWindow is false, so the window stays hidden.
        /// </summary>
        private void ShowFocus(bool showWindow)
        {
            if (showWindow)
            {
                this.Show();
                this.WindowState = WindowState.Normal;
                this.ShowInTaskbar = true;
                this.Focus();
            }
        }

        public void Dispose()
        {
            this.StopMonitor();
        }
    }
}
