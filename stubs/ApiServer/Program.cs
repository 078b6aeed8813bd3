// Stand-in for the program's web API (http://api.example/ModConflictDetector/{Authorize,Update,ErrorReporting}.php),
// which can't be had. Usage: ApiServer.exe [port (80)] [current version (0.0.0.0)] [download URL]
// State is kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ApiServer
{
    public static class Program
    {
        private static readonly Dictionary<string, WebAuthorizeResult> Users = new Dictionary<string, WebAuthorizeResult>();
        private static readonly List<string> Reports = new List<string>();
        private static Version current;
        private static string url;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 80;
            current = Version.Parse(args.Length > 1 ? args[1] : "0.0.0.0");
            url = args.Length > 2 ? args[2] : "http://api.example/ModConflictDetector/";

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://+:{port}/ModConflictDetector/");
            listener.Start();
            Console.WriteLine($"ApiServer: port {port}, current version {current}");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.Abort();
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }

            string page = context.Request.Url.AbsolutePath;
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {page} {body}");
            object result;
            if (page.EndsWith("/Authorize.php"))
            {
                result = Authorize(form, context.Request.RemoteEndPoint.Address);
            }
            else if (page.EndsWith("/Update.php"))
            {
                result = Update(form);
            }
            else if (page.EndsWith("/ErrorReporting.php"))
            {
                result = ErrorReporting(form);
            }
            else
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            var stream = new MemoryStream();
            new DataContractJsonSerializer(result.GetType()).WriteObject(stream, result);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.Close(stream.ToArray(), false);
        }

        private static string Missing(Dictionary<string, string> form, params string[] names)
        {
            foreach (string name in names)
            {
                if (!form.TryGetValue(name, out string value) || value == "")
                {
                    return $"Field {name} is missing";
                }
            }
            return null;
        }

        private static WebAuthorizeResult Authorize(Dictionary<string, string> form, IPAddress address)
        {
            string error = Missing(form, "IDMAC", "OSVersion", "SWLanguage", "OSLanguage", "SWVersion");
            if (error != null)
            {
                return new WebAuthorizeResult { ErrorMessage = error };
            }

            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (!Users.TryGetValue(form["IDMAC"], out WebAuthorizeResult user))
            {
                user = new WebAuthorizeResult { IDUser = Users.Count + 1, IDMAC = form["IDMAC"], DateFirst = now };
                Users.Add(user.IDMAC, user);
            }
            user.OSVersion = form["OSVersion"];
            user.SWVersion = form["SWVersion"];
            user.OSLanguage = form["OSLanguage"];
            user.SWLanguage = form["SWLanguage"];
            user.IPAddress = address.AddressFamily == AddressFamily.InterNetwork ? BitConverter.ToInt32(address.GetAddressBytes(), 0) : 0;
            user.NumberConnect++;
            user.DateLast = now;
            return user;
        }

        private static UpdateResult Update(Dictionary<string, string> form)
        {
            Version posted = null;
            string error = Missing(form, "SWVersion");
            if (error == null && !Version.TryParse(form["SWVersion"], out posted))
            {
                error = "Field SWVersion is not a version";
            }
            if (error != null)
            {
                return new UpdateResult { ErrorMessage = error };
            }

            bool isNew = current > posted;
            return new UpdateResult { IsNewVersion = isNew, Version = isNew ? current.ToString() : null, URL = isNew ? url : null };
        }

        private static ErrorReportingResult ErrorReporting(Dictionary<string, string> form)
        {
            string error = Missing(form, "IDUser", "TextError");
            if (error == null && (!int.TryParse(form["IDUser"], out int id) || id < 1 || id > Users.Count))
            {
                error = "Unknown IDUser";
            }
            if (error != null)
            {
                return new ErrorReportingResult { ErrorMessage = error };
            }

            Reports.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} user {form["IDUser"]}: {form["TextError"]}");
            return new ErrorReportingResult { IDReport = Reports.Count };
        }
    }
}
