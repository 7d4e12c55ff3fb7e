// A stand-in for the gartetia web service, which can't be had here. It answers the three calls
// that NetHelper and Processor make, and serves the uploaded prints, from memory on loopback.
// Usage: ApiServer.exe http://localhost:5080/ user:password [user:password ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using Newtonsoft.Json;

using gartetia.VirtualPrinter.App.Models;

namespace gartetia.VirtualPrinter.ApiServer
{
    public static class Program
    {
        private static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private static readonly Dictionary<string, byte[]> prints = new Dictionary<string, byte[]>();

        public static int Main(string[] args)
        {
            if (args.Length == 0 || !new Uri(args[0]).IsLoopback)
            {
                Console.Error.WriteLine("Usage: ApiServer http://localhost:5080/ user:password [user:password ...]");
                return 1;
            }
            for (var i = 1; i < args.Length; ++i)
            {
                var account = args[i].Split(new[] { ':' }, 2);
                passwords[account[0]] = account.Length == 2 ? account[1] : string.Empty;
            }

            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine($"Listening on {args[0]}");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var route = $"{request.HttpMethod} {request.Url.AbsolutePath}";
            Console.WriteLine(route);
            switch (route)
            {
                case "POST /api/v1/vp/authentication":
                    var credentials = Read<AuthenticationRequest>(request);
                    string password;
                    if (credentials.Username != null && passwords.TryGetValue(credentials.Username, out password) && password == credentials.Password)
                    {
                        Write(context, new AuthenticationResponse { AuthorizationToken = NewToken(credentials.Username) });
                    }
                    else
                    {
                        Write(context, new AuthenticationResponse { Error = 1, ErrorMessage = "Wrong user name or password" });
                    }
                    break;
                case "GET /api/v1/vp/authentication":
                    var token = BearerToken(request);
                    string user;
                    if (sessions.TryGetValue(token, out user))
                    {
                        // The answer hands out a new token, so the old one is retired.
                        sessions.Remove(token);
                        Write(context, new AuthenticationResponse { AuthorizationToken = NewToken(user) });
                    }
                    else
                    {
                        Write(context, new AuthenticationResponse { Error = 1, ErrorMessage = "Unknown session" });
                    }
                    break;
                case "POST /api/v1/vp/upload":
                    if (sessions.ContainsKey(BearerToken(request)))
                    {
                        var id = Guid.NewGuid().ToString("N");
                        prints[id] = Convert.FromBase64String(Read<UploadPsFileRequest>(request).ContentBase64);
                        Write(context, new UploadPsFileResponse { Link = id });
                    }
                    else
                    {
                        Write(context, new UploadPsFileResponse { Error = 1, ErrorMessage = "Unknown session" });
                    }
                    break;
                case "GET /VirtualPrinter":
                    byte[] content;
                    if (request.QueryString["a"] != null && prints.TryGetValue(request.QueryString["a"], out content))
                    {
                        context.Response.ContentType = "application/postscript";
                        context.Response.OutputStream.Write(content, 0, content.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    break;
                default:
                    context.Response.StatusCode = 404;
                    break;
            }
        }

        private static string NewToken(string user)
        {
            var token = Guid.NewGuid().ToString("N");
            sessions[token] = user;
            return token;
        }

        private static string BearerToken(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? string.Empty;
            return header.StartsWith("Bearer ") ? header.Substring("Bearer ".Length) : string.Empty;
        }

        private static T Read<T>(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }

        private static void Write(HttpListenerContext context, object answer)
        {
            var buffer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(buffer, 0, buffer.Length);
        }
    }
}
