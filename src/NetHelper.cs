/*
 * Signs a user in against the API's authentication endpoint and re-checks a saved sign-in. Login
 * posts the credentials as JSON and, on success, saves a token of the form "<server
 * token>;<encrypted machine GUID>" plus the user name through RegistryHelper. CheckLogin takes
 * that saved token and confirms its second part decrypts to this machine's GUID. It then sends the
 * first part as a bearer token and, if the server accepts it, saves the refreshed token the same
 * way. Both methods log any error, show it in a message box and return false.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

using Newtonsoft.Json;

using gartetia.VirtualPrinter.App.Models;

namespace gartetia.VirtualPrinter.App {
    class NetHelper {
        public static bool Login(string user, string password)
        {
            try {
                var authenticationRequest = new AuthenticationRequest {Username = user, Password = password};
                byte[] buffer = 
                    Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(authenticationRequest));
                WebRequest req = WebRequest.Create($"{Constants.APIURL}/api/v1/vp/authentication");
                req.Method = "POST";
                req.Headers.Add("Charset:utf8");
                // ContentLength must match the number of bytes written to the request stream,
                // which is the UTF-8 byte count, not the string length.
                req.ContentLength = buffer.Length;
                req.ContentType = "application/json";
                Stream stream = req.GetRequestStream();
                stream.Write(buffer, 0, buffer.Length);
                stream.Close();
                AuthenticationResponse response;
                // GetResponse throws a WebException on an HTTP error status, which ends in the
                // catch below.
                using (var sr = new StreamReader(req.GetResponse().GetResponseStream(), Encoding.UTF8)) {
                    response = JsonConvert.DeserializeObject<AuthenticationResponse>(sr.ReadToEnd());
                }
                // A response with a non-zero Error leaves the settings untouched and returns
                // false.
                if (response != null && response.Error == 0) {
                    // The && short-circuits: if saving Token fails, User is not written and the
                    // result is false.
                    return RegistryHelper.InsertValue("Token", $"{response.AuthorizationToken};{CryptographyHelper.Encrypt(RegistryHelper.GetMachineGuid())}")
                           && RegistryHelper.InsertValue("User",user);
                }
            }
            catch (Exception ex) {
                LogHelper.Log(ex);
                MessageBox.Show(ex.Message, "gartetia Login", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return false;
        }

        public static bool CheckLogin(string token)
        {
            try {
                var tokens = token.Split(';');
                // A server token that itself contains ';' splits into more than two parts and
                // fails this check.
                if (tokens.Length == 2) {
                    // A token saved on another machine is rejected without sending any request.
                    // Text that is not valid Base64 makes Decrypt throw, which lands in the catch.
                    if (CryptographyHelper.Decrypt(tokens[1]) == RegistryHelper.GetMachineGuid()) {
                        var req = WebRequest.Create($"{Constants.APIURL}/api/v1/vp/authentication");
                        req.PreAuthenticate = true;
                        req.Headers.Add("Authorization", "Bearer " + tokens[0]);
                        req.Method = "GET";
                        req.ContentType = "application/json";
                        AuthenticationResponse response;
                        using (var sr = new StreamReader(req.GetResponse().GetResponseStream(), Encoding.UTF8)) {
                            response = JsonConvert.DeserializeObject<AuthenticationResponse>(sr.ReadToEnd());
                        }
                        if (response != null && response.Error == 0) {
                            // Only Token is refreshed; the stored User is left as it was.
                            return RegistryHelper.InsertValue("Token", $"{response.AuthorizationToken};{CryptographyHelper.Encrypt(RegistryHelper.GetMachineGuid())}");
                        }
                    }
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "gartetia Login", MessageBoxButton.OK, MessageBoxImage.Hand);
                LogHelper.Log(ex);
            }
            return false;
        }
    }
}
