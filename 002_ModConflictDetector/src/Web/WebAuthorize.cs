/*
 * Talks to the program's web API with form-encoded POSTs sent asynchronously through WebClient:
 * registration at start-up, error reports and update checks. Authorize's reply fills WebInfo, sets
 * Online and raises one of the two events, and on success starts a silent update check.
 * SendErrorReport sends only once Online is true, because it needs WebInfo.IDUser. Replies are
 * deserialized into BaseResult subclasses, and a non-blank ErrorMessage counts as failure.
 * Failures show as tray balloons whose click opens a mail client.
 */
using PribeTo.API;
using PribeTo.Controls;
using static PribeTo.Serializer;
using ModConflictDetector.Handlers;
using ModConflictDetector.Settings;
using ModConflictDetector.Translation;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using Forms = System.Windows.Forms;

namespace ModConflictDetector.Web
{
    public class WebAuthorize
    {
        public event SuccessfulAuthorizationHandler SuccessfulAuthorization;

        public event FailureAuthorizationHandler FailureAuthorization;

        /// <summary>
        /// Filled from the Authorize reply, including a reply that carries an error message.
        /// </summary>
        public WebAuthorizeResult WebInfo { get; set; }

        /// <summary>
        /// True only after an Authorize reply without an error message; error reporting depends on
        /// it.
        /// </summary>
        public bool Online { get; private set; }

        /// <summary>
        /// Does nothing while the StatisticsAndErrorReporting setting is off. The result arrives
        /// later in Client_UploadStringCompleted.
        /// </summary>
        public void Authorize()
        {
            if (ClassSettings.StatisticsAndErrorReporting)
            {
                using (var client = new WebClient())
                {
                    var uri = $"http://api.example/ModConflictDetector/Authorize.php?APIv=1.0";
                    // Only the machine ID is a hash; the other fields are sent as plain values.
                    var postData =
                        $"IDMAC={Get32MacAddresses()}&" +
                        $"OSVersion={Environment.OSVersion.Version.ToString()}&" +
                        $"SWLanguage={App.Languages.LanguageString}&" +
                        $"OSLanguage={PribeTo.API.NativeMethods.GetSystemDefaultLocale.GetSystemDefaultLocaleName(OSCategory.OSLangNameA)}&" +
                        $"SWVersion={App.Version}";

                    client.UploadStringCompleted += Client_UploadStringCompleted;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    client.UploadStringAsync(new Uri(uri), "POST", postData);
                }
            }
        }

        /// <summary>
        /// Needs a completed, successful Authorize; otherwise the report is dropped silently. The
        /// text is URL-encoded because &amp; or = inside it would split the form fields.
        /// </summary>
        public void SendErrorReport(string text)
        {
            if (Online && ClassSettings.StatisticsAndErrorReporting)
            {
                using (var client = new WebClient())
                {
                    var uri = $"http://api.example/ModConflictDetector/ErrorReporting.php?APIv=1.0";
                    var postData =
                        $"IDUser={WebInfo.IDUser}&" +
                        $"TextError={WebUtility.UrlEncode(text)}";

                    client.UploadStringCompleted += ClientSendErrorReport_UploadStringCompleted;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    client.UploadStringAsync(new Uri(uri), "POST", postData);
                }
            }
        }

        /// <summary>
        /// Runs whatever the reporting setting is. showMessage travels as the async user state, so
        /// the completion handler knows whether to confirm an up-to-date version.
        /// </summary>
        public void CheckUpdate(bool showMessage = false)
        {
            using (var client = new WebClient())
            {
                var uri = $"http://api.example/ModConflictDetector/Update.php?APIv=1.0";
                var postData = $"SWVersion={App.Version}";

                client.UploadStringCompleted += ClientCheckUpdate_UploadStringCompleted;
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                client.UploadStringAsync(new Uri(uri), "POST", postData, showMessage);
            }
        }

        /// <summary>
        /// A newer version asks the user and opens its URL on Yes. An up-to-date reply shows a
        /// message only for a manual check. A server error or a transport error shows a balloon,
        /// which carries the server's message in the first case.
        /// </summary>
        private void ClientCheckUpdate_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                var jsdata = ResultSerializer<UpdateResult>(e.Result);

                if (String.IsNullOrWhiteSpace(jsdata.ErrorMessage))
                {
                    if (jsdata.IsNewVersion)
                    {
                        MessageBoxResult mbresult = ExtendedMessageBox.Show(T.String("U14_s_mb_t1", jsdata.Version), T.String("U14_A_s7"), MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                        if (mbresult == MessageBoxResult.Yes)
                        {
                            Url.StartUrl(jsdata.URL);
                            return;
                        }
                    }
                    else
                    {
                        // UserState is the bool passed from CheckUpdate; the cast fails for any
                        // other object.
                        if ((bool)e.UserState == true)
                        {
                            ExtendedMessageBox.Show(T.String("U14_s_mb_t2"), T.String("U14_A_s7"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                    }
                }
                else
                {
                    App.BalloonTrayMenu(T.String("U14_A_s7"), T.String("U14_s_s_s8", jsdata.ErrorMessage), Forms.ToolTipIcon.Error, (object s, EventArgs ee)
                    =>
                    {
                        Process.Start("mailto:support@mail.example");
                    });
                    return;
                }
            }
            else
            {
                App.BalloonTrayMenu(T.String("U14_A_s7"), T.String("U14_s_s_s8"), Forms.ToolTipIcon.Error, (object s, EventArgs ee)
                =>
                {
                    Process.Start("mailto:support@mail.example");
                });
            }
        }

        /// <summary>
        /// A report confirmed with an ID above zero shows an info balloon, and an ID of zero or
        /// below shows nothing. Errors show a balloon with a mail link.
        /// </summary>
        private void ClientSendErrorReport_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                var jsdata = ResultSerializer<ErrorReportingResult>(e.Result);

                if (String.IsNullOrWhiteSpace(jsdata.ErrorMessage))
                {
                    if (jsdata.IDReport > 0)
                    {
                        App.BalloonTrayMenu(T.String("U14_s_s_s4"), T.String("U14_s_s_s6"), Forms.ToolTipIcon.Info);
                    }
                }
                else
                {
                    App.BalloonTrayMenu(T.String("U14_s_s_s4"), T.String("U14_s_s_s5"), Forms.ToolTipIcon.Error, (object s, EventArgs ee)
                    =>
                    {
                        Process.Start("mailto:support@mail.example");
                    });
                    return;
                }
            }
            else
            {
                App.BalloonTrayMenu(T.String("U14_s_s_s4"), T.String("U14_s_s_s5"), Forms.ToolTipIcon.Error, (object s, EventArgs ee)
                =>
                {
                    Process.Start("mailto:support@mail.example");
                });
            }
        }

        /// <summary>
        /// On success Online is set before the event fires, so handlers can already send error
        /// reports. The update check follows without a message.
        /// </summary>
        private void Client_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                WebInfo = ResultSerializer<WebAuthorizeResult>(e.Result);

                if (String.IsNullOrWhiteSpace(WebInfo.ErrorMessage))
                {
                    Online = true;
                    SuccessfulAuthorization?.Invoke(this, new EventArgs());
                    CheckUpdate(false);
                    return;
                }
                else
                {
                    Online = false;
                    FailureAuthorization?.Invoke(this, new EventArgs());
                    return;
                }
            }
            else
            {
                Online = false;
                FailureAuthorization?.Invoke(this, new EventArgs());
                return;
            }
        }

        /// <summary>
        /// Builds a machine identifier by hashing every adapter's physical address,
        /// newline-separated, with MD5. The 16 hash bytes become 32 uppercase hex characters once
        /// BitConverter's dashes are removed. Adding or removing an adapter changes the ID.
        /// </summary>
        private string Get32MacAddresses()
        {
            var listMac = "";

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                listMac += nic.GetPhysicalAddress().ToString() + "\n";
            }

            MD5 md5 = new MD5CryptoServiceProvider();

            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(listMac));

            return BitConverter.ToString(hash).Replace("-", "");
        }
    }
}
