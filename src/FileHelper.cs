using System.Collections.Generic;
using System.IO;

namespace gartetia.VirtualPrinter.App
{
    class FileHelper
    {
        public static void CreateFile(string path)
        {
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
            string result = CryptographyHelper.DecodeFromBase64(File.ReadAllText(path));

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
            promptValue.TryGetValue("name", out name);
            var password = "";
            promptValue.TryGetValue("password", out password);
            File.WriteAllText(path, string.Empty);
            StreamWriter sw = new StreamWriter(path, true);
            sw.WriteLine( CryptographyHelper.EncodeToBase64(name + "%%%" + password + "%%%"));
            sw.Close();
        }
    }

}
