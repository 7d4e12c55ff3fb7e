/*
 * Reads two appSettings values once, at type initialisation; a missing key leaves its field null.
 */
using System.Configuration;

namespace gartetia.VirtualPrinter.App
{
    class Constants
    {
        internal static readonly string APPLICATIONURL = ConfigurationManager.AppSettings["applicationurl"];

        internal static readonly string APIURL = ConfigurationManager.AppSettings["apiurl"];
    }
}
