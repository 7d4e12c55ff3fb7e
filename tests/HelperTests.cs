/*
 * Runs the app's helpers against the real machine: the settings store, the per-user log, temp
 * files and the HKLM Run key, which needs administrator rights to change. Nothing written is
 * removed afterwards. Results are read back through the same helpers or straight from disk and
 * registry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;
using Xunit;

using gartetia.VirtualPrinter.App;

namespace gartetia.VirtualPrinter.App.Tests
{
    public class HelperTests
    {
        [Fact]
        public void CryptographyHelperRoundTripsTokenText()
        {
            // Hebrew, an accented letter and an emoji (a UTF-16 surrogate pair) make both round
            // trips cover multi-byte text.
            var text = "token;שלום ü 😀";
            Assert.Equal(text, CryptographyHelper.Decrypt(CryptographyHelper.Encrypt(text)));
            Assert.Equal(text, CryptographyHelper.DecryptUrl(CryptographyHelper.EncryptUrl(text)));
            // Input that is not valid Base64 must give an empty string rather than throw.
            Assert.Equal(string.Empty, CryptographyHelper.DecodeFromBase64("not base64!"));
        }

        [Fact]
        public void SettingsStoreKeepsTokenAndRefusesUnknownNames()
        {
            var token = Guid.NewGuid().ToString();
            Assert.True(RegistryHelper.InsertValue("Token", token));
            var read = string.Empty;
            Assert.True(RegistryHelper.GetValue("Token", ref read));
            Assert.Equal(token, read);
            Assert.False(RegistryHelper.GetValue("NoSuchSetting", ref read));
        }

        [Fact]
        public void RegisterRefusesWrongKey()
        {
            var before = string.Empty;
            // RegKey is read before and after, so the test fails if a refused key still changed
            // the stored value, whatever it was.
            RegistryHelper.GetValue("RegKey", ref before);
            Assert.False(LicenseHelper.Register("wrong key"));
            var after = string.Empty;
            RegistryHelper.GetValue("RegKey", ref after);
            Assert.Equal(before, after);
        }

        [Fact]
        public void LogAppendsToLogFileInMode()
        {
            var message = Guid.NewGuid().ToString();
            LogHelper.Log(new Exception(message));
            var log = File.ReadAllText(Path.Combine(Application.UserAppDataPath, "Logs\\ixvevio.log"));
            Assert.Contains($" ## Exception: {message}; ## InnerException: ", log);
        }

        [Fact]
        public void AddToStartupSetsRunValueAndWritesInstallerLog()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // This makes sure the Run key exists, so the OpenSubKey below cannot return null.
            Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
            AutorunHelper.AddToStartup(folder);
            using (var run = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                Assert.Equal(folder, run.GetValue("gartetia virtual printer"));
            }
            Assert.Contains("Adding gartetia virtual printer to Startup", File.ReadAllText(Path.Combine(folder, "Installer.txt")));
        }

        [Fact]
        public void UserDetailsFileReadsBackButHidesPassword()
        {
            var path = Path.GetTempFileName();
            FileHelper.WriteUserDetailsToFile(path, new Dictionary<string, string> { { "name", "alice" }, { "password", "secret" } });
            var raw = File.ReadAllText(path);
            // Neither the raw file nor its Base64-decoded form may hold the password in plain
            // text, yet the read-back below must still return it.
            Assert.DoesNotContain("secret", raw + CryptographyHelper.DecodeFromBase64(raw));
            Assert.Equal("alice%%%secret%%%", FileHelper.GetUserDetailsFromFile(path));
        }
    }
}
