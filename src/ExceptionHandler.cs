/*
 * Turns unhandled exceptions into message boxes built from the whole inner-exception chain, with
 * camel-case runs split into words. Exceptions on the UI thread are marked handled so the
 * application keeps running. Exceptions reported through the AppDomain show their message, start a
 * new copy of the application's executable and then end the current process.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;

namespace gartetia.VirtualPrinter.App
{
    public static class ExceptionHandler
    {
        public static void DispatcherUnhandledException(
            object sender,
            DispatcherUnhandledExceptionEventArgs e)
        {
            var message = GetExceptionFullMessage(e.Exception);
            e.Handled = true;
            MessageBox.Show(ToStatement(message));
        }

        public static void DispatcherGeneralUnhandledException(Exception e, string errorMessage)
        {
            try
            {
                MessageBox.Show(ToStatement(GetExceptionFullMessage(e)));
                // Exit code 1000 follows a successful restart request; 1001 means showing the
                // message or starting the new process threw.
                Process.Start(Application.ResourceAssembly.Location);
                Environment.Exit(1000);
            }
            catch
            {
                Environment.Exit(1001);
            }

        }

        static string ToStatement(string text)
        {
            // A space goes before an uppercase letter that follows a lowercase one, and before an
            // uppercase letter that starts a capitalised word, except at the very start. For
            // example, "XMLParserFailed" becomes "XML Parser Failed".
            return Regex.Replace(text, @"((?<=\p{Ll})\p{Lu})|((?!\A)\p{Lu}(?>\p{Ll}))", " $0");
        }

        public static string GetExceptionFullMessage(Exception ex)
        {
            var errorMessage = string.Empty;
            // Each message gets its own line, outermost first.
            while (ex != null)
            {
                errorMessage = errorMessage + ex.Message + Environment.NewLine;
                ex = ex.InnerException;
            }
            return errorMessage;
        }

    }
}
