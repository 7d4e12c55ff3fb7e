/*
 * A sign-in control for the virtual printer window. The username box shows the text "username" as
 * a hint until it gets focus, and the password box sits hidden behind a text block until a click
 * or Tab reveals it. Enter in either box, or the login button, runs OnLogin. OnLogin checks the
 * fields, calls NetHelper.Login, and on success asks the MainWindow two levels up to rebuild its
 * panel.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using gartetia.VirtualPrinter.App.Models;
using System.Reflection;
using System.Configuration;

namespace gartetia.VirtualPrinter.App
{
    public partial class Login : UserControl
    {
        /// <summary>
        /// This value is both the hint text and a sentinel, so OnLogin refuses a username that is
        /// exactly "username".
        /// </summary>
        private readonly string USERNAME = "username";

        public Login()
        {
            this.InitializeComponent();
            this.UserNameTextBox.Text = USERNAME;
            this.UserNameTextBox.GotFocus += new RoutedEventHandler(this.UserNameTextBox_GotFocus);
            this.UserNameTextBox.LostFocus += new RoutedEventHandler(this.UserNameTextBox_LostFocus);
            // The label shows the file version stamped on the running assembly.
            this.VersionLabel.Text = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

            // The Uri constructor throws if the "applicationurl" app setting is missing, so
            // creating the control fails without it.
            this.LinkLabel.NavigateUri = new Uri(ConfigurationManager.AppSettings["applicationurl"]);
            // The sign-up link is the same configured base URL with a fixed path and query string
            // appended.
            this.SignUpLabel.NavigateUri = new Uri(string.Format("{0}/signup?lang=he&leadSource=vp", ConfigurationManager.AppSettings["applicationurl"]));
        }

        private void UserNameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text also counts as empty here, so the hint comes back after the
            // user leaves the box blank.
            if (string.IsNullOrWhiteSpace((sender as TextBox).Text))
            {
                (sender as TextBox).Text = USERNAME;
            }
        }

        private void UserNameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The box is cleared only when it holds exactly the hint, so text the user typed
            // survives a later refocus.
            if ((sender as TextBox).Text == USERNAME)
            {
                (sender as TextBox).Text = "";
            }
        }

        private void OnLoginButtonClick(object sender, RoutedEventArgs e)
        {
            this.OnLogin();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The URL is passed to the shell. Setting Handled stops the hyperlink from also trying
            // to navigate itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void PasswordTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hidden keeps the layout slot, so the two controls can swap places without the form
            // reflowing.
            this.PasswordTextBlock.Visibility = Visibility.Hidden;
            this.PasswordTextBox.Visibility = Visibility.Visible;
            this.PasswordTextBox.Focus();
        }

        private void PasswordTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The text block comes back only when nothing was typed, so an entered password stays
            // in its masked box.
            if (string.IsNullOrEmpty(this.PasswordTextBox.Password))
            {
                this.PasswordTextBox.Visibility = Visibility.Hidden;
                this.PasswordTextBlock.Visibility = Visibility.Visible;
            }
        }

        private void PasswordTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.PasswordTextBox.Password))
            {
                this.PasswordTextBox.Visibility = Visibility.Hidden;
                this.PasswordTextBlock.Visibility = Visibility.Visible;
            }
        }

        private void PasswordTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.OnLogin();
            }
            // Escape only hides the box. Any typed password is kept and is still sent by OnLogin.
            if (e.Key == Key.Escape)
            {
                this.PasswordTextBox.Visibility = Visibility.Hidden;
                this.PasswordTextBlock.Visibility = Visibility.Visible;
            }
        }

        private void OnLogin()
        {
            // This rejects an empty username, the untouched hint, or an empty password before any
            // network call.
            if (string.IsNullOrEmpty(this.UserNameTextBox.Text) || this.UserNameTextBox.Text.Equals(USERNAME) || string.IsNullOrEmpty(this.PasswordTextBox.Password))
            {
                MessageBox.Show("Please enter username and password", "gartetia virtual printer", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (NetHelper.Login(this.UserNameTextBox.Text, this.PasswordTextBox.Password))
            {
                ((MainWindow)((FrameworkElement)this.Parent).Parent).ShowPanel(true);
                MessageBox.Show("You have successfully logged in to gartetia virtual printer", "gartetia virtual printer", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show("Login failed!", "gartetia virtual printer", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void UserNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.OnLogin();
            }
            if (e.Key == Key.Escape)
            {
                // Escape leaves the box truly empty, not showing the hint. LostFocus puts the hint
                // back when focus moves away.
                this.UserNameTextBox.Text = string.Empty;
            }
            if (e.Key == Key.Tab)
            {
                // Tab opens the password box the same way a click on its text block does.
                this.PasswordTextBlock.Visibility = Visibility.Hidden;
                this.PasswordTextBox.Visibility = Visibility.Visible;
                this.PasswordTextBox.Focus();
            }
        }
    }
}
