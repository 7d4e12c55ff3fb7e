/*
 * Stores a user name and password in a file protected with Windows DPAPI for the current user and
 * reads them back, alongside two small helpers for creating and deleting files.
 * WriteUserDetailsToFile writes one Base64 line, which GetUserDetailsFromFile decodes and
 * unprotects into the joined "name%%%password%%%" text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace gartetia.VirtualPrinter.App
{
    class FileHelper
    {
        public static void CreateFile(string path)
        {
            // Creates the file, or truncates an existing one to empty, and closes the writer at
            // once so the file is not held open.
            File.CreateText(path).Close();
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path)) {
                File.Delete(path);
            }
        }

        public static string GetUserDetailsFromFile(string path)
        {
            // The details are kept encrypted for the current Windows user; a file that does not
            // decrypt reads as empty.
            string result = string.Empty;
            var text = File.ReadAllText(path);
            try
            {
                // Convert.FromBase64String ignores the line break that WriteLine added after the
                // Base64 text.
                result = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }

            if (string.IsNullOrEmpty(result))
            {
                return string.Empty;
            }
            else
            {
                return result;
            }
        }


        public static void WriteUserDetailsToFile(string path,Dictionary<string,string>promptValue)
        {
            var name = "";
            // A missing key leaves the variable null, which concatenation treats as empty; a
            // dictionary holding only password "pw" gives "%%%pw%%%".
            promptValue.TryGetValue("name", out name);
            var password = "";
            promptValue.TryGetValue("password", out password);
            // The file is emptied first, so the append that follows leaves exactly one line.
            File.WriteAllText(path, string.Empty);
            StreamWriter sw = new StreamWriter(path, true);
            sw.WriteLine(Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(name + "%%%" + password + "%%%"), null, DataProtectionScope.CurrentUser)));
            sw.Close();
        }
    }

}
