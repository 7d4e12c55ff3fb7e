/*
 * A signed-in view that shows the stored user name, the assembly version and a link to the
 * configured site. Logging out blanks the Token and User registry values and then asks the hosting
 * MainWindow to rebuild its panel. With an empty token, that rebuild falls back to the Login view.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Reflection;
using System.Configuration;

namespace gartetia.VirtualPrinter.App
{
    public partial class Logout : UserControl
    {
        public Logout(string userName)
        {
            this.InitializeComponent();
            this.UserNameLabel.Content = userName;
            this.VersionLabel.Text = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            this.LinkLabel.NavigateUri =new Uri(ConfigurationManager.AppSettings["applicationurl"]);
        }

        private void OnLogoutButtonClick(object sender, RoutedEventArgs e)
        {
            // Both values are set to empty strings rather than removed, which is exactly the case
            // ShowPanel treats as logged out.
            RegistryHelper.InsertValue("Token", string.Empty);
            RegistryHelper.InsertValue("User", string.Empty);
            ((MainWindow)((FrameworkElement)this.Parent).Parent).ShowPanel(true);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
