/*
 * Runs Processor.Process on the given file, shows and logs any reported failure, and deletes the
 * input file only after success.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.IO;
using System.Security.Permissions;

namespace gartetia.VirtualPrinter.App
{
    public class ProcessorHelper
    {
        public static void Process(string psFilename)
        {

            try
            {
                LogHelper.Log($"Process: {psFilename}");
                var result = Processor.Process(psFilename);
                // On failure the input file is kept, and the user sees the exception message.
                if(result.HasException)
                {
                    MessageBox.Show(result.Exception.Message, "gartetia virtual printer", MessageBoxButton.OK,MessageBoxImage.Hand);
                    LogHelper.Log($"Exception: {result.Exception.Message}");
                }
                else
                {
                    if (File.Exists(psFilename))
                    {
                        File.Delete(psFilename);
                    }
                    LogHelper.Log("Process Complete");
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown here, including those from Processor.Process or from the
                // deletion, are only logged, with no message box.
                LogHelper.Log(e);
            }
        }
    }
}
