/*
 * Sends one captured print file to the web API and shows the outcome. The file is read whole,
 * wrapped as Base64 in a JSON body, and posted with the bearer token stored in the registry. A
 * successful response opens a page for the returned link and brings it to the front; an error
 * response shows a message box. The token is used only when its second field decrypts to this
 * machine's GUID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Newtonsoft.Json;
using gartetia.VirtualPrinter.App.Models;

namespace gartetia.VirtualPrinter.App
{
    public static class Processor
    {
        /// <summary>
        /// Native call used to raise the newly started process's window above others.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Uploads one print file and opens the result in the browser. The file is always deleted
        /// in finally, whether the upload succeeded or failed. A caught exception is handed back in
        /// the result, for the caller to show.
        /// </summary>
        public static ProcessResult Process(string psFilename)
        {
            try
            {
                byte[] requestContent;
                using (var fs = new FileStream(psFilename, FileMode.Open, FileAccess.Read))
                {
                    // The buffer holds exactly the file, read in from offset 0. A single Read may
                    // return fewer bytes than asked for, and the cast to int limits files to under
                    // 2 GB.
                    requestContent = new byte[fs.Length];
                    fs.Read(requestContent, 0, (int)fs.Length);
                }

                // Base64 grows the payload by four-thirds: a 3,000-byte file becomes 4,000
                // characters inside {"ContentBase64":"..."}.
                byte[] byteArray = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(
                    new UploadPsFileRequest
                    {
                        ContentBase64 = Convert.ToBase64String(requestContent),
                    }
                ));

                string tokenString = string.Empty;
                if (RegistryHelper.GetValue("Token", ref tokenString))
                {
                    // The stored token is "bearer;check". For "abc;xyz" the array is
                    // ["abc","xyz"]; any other count of ';'-separated parts skips the upload.
                    string[] tokenArray = tokenString.Split(';');

                    // If the check part does not decrypt to this machine's GUID, nothing is sent.
                    // The method still returns an empty result and deletes the file.
                    if (tokenArray.Length == 2 && CryptographyHelper.Decrypt(tokenArray[1]) == RegistryHelper.GetMachineGuid())
                    {
                        WebRequest request = WebRequest.Create($"{Constants.APIURL}/api/v1/vp/upload");
                        request.Method = "POST";
                        request.Headers.Add("Charset:utf8");
                        request.PreAuthenticate = true;
                        request.Headers.Add("Authorization", "Bearer " + tokenArray[0]);
                        // The length must equal the UTF-8 byte count written below, or the request
                        // fails.
                        request.ContentLength = byteArray.Length;
                        request.ContentType = "application/json";
                        // The body must be written and the stream closed before GetResponse sends
                        // the request.
                        Stream stream = request.GetRequestStream();
                        stream.Write(byteArray, 0, byteArray.Length);
                        stream.Close();

                        UploadPsFileResponse response;
                        // For HTTP error statuses, GetResponse throws a WebException, which ends
                        // up in the returned ProcessResult.
                        using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
                        {
                            response = JsonConvert.DeserializeObject<UploadPsFileResponse>(streamReader.ReadToEnd());
                        }
                        // A body of "null" or an empty body deserializes to null. The error box
                        // then shows only the "Upload error: " prefix.
                        if (response != null && response.Error == 0)
                        {
                            try
                            {
                                // The returned Link is placed as the value of query parameter "a"
                                // on the configured application URL.
                                var p = System.Diagnostics.Process.Start($"{Constants.APPLICATIONURL}/VirtualPrinter?a={response.Link}");
                                // Process.Start can return null when an already running process
                                // takes the request, so the window raise is skipped then.
                                if (p != null)
                                {
                                    SetForegroundWindow(p.MainWindowHandle);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            MessageBox.Show("Upload error: " + response?.ErrorMessage, "gartetia virtual printer", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                }

                // An empty result also comes back when the token is missing or fails the machine
                // check.
                return new ProcessResult { };
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return new ProcessResult(ex);
            }
            finally
            {
                // This runs after either return value is computed, so the file is removed even
                // when the upload threw.
                if (File.Exists(psFilename))
                {
                    File.Delete(psFilename);
                }
            }
        }
    }
}
