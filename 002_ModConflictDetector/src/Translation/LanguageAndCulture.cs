/*
 * Switches the UI language at run time by swapping the merged XAML resource dictionary whose
 * source starts with the language prefix, setting the thread cultures and raising LanguageChanged
 * on the dispatcher. The constructor registers the instance in Translation.Languages and records
 * the supported culture names. SetLanguage must run once before GetInLine_string, which reads the
 * dictionary it stores. The Language and LanguageString properties wrap the get and set methods.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

namespace ModConflictDetector.Translation
{
    public class LanguageAndCulture
    {
        /// <summary>
        /// Null until the first SetLanguage call, so it also tells whether any language dictionary
        /// has been loaded.
        /// </summary>
        ResourceDictionary ThisResourceDictionary;

        public event LanguageChangedHandler LanguageChanged;

        public CultureInfo[] Languages { get; private set; }

        public string[] LanguagesString { get; private set; }

        public LanguageAndCulture(CultureInfo[] ci)
        {
            if (Translation.Languages != null)
                new Exception();

            Translation.Languages = this;

            Languages = ci;

            // SetLanguage matches the requested culture against these names, e.g. "en-US".
            LanguagesString = Array.ConvertAll(Languages, n => n.Name);
        }

        public void SetLanguage(string lng)
        {
            SetLanguage(new CultureInfo(lng));
        }

        public void SetLanguage(CultureInfo lng)
        {
            // Picking the current culture again after a first load skips the swap and only
            // re-raises LanguageChanged, so listeners refresh.
            if (ThisResourceDictionary != null && lng.Equals(Thread.CurrentThread.CurrentUICulture))
            {
                ThisResourceDictionary = Application.Current.Resources.MergedDictionaries
                    .Where(d => d.Source != null && d.Source.OriginalString.StartsWith("Resources/Languages/lang.")).First();

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(lng));
                })).Wait();

                return;
            }

            Thread.CurrentThread.CurrentUICulture = lng;
            Thread.CurrentThread.CurrentCulture = lng;

            var ressur = new ResourceDictionary();
            // An unsupported culture still becomes the thread culture, but the English dictionary
            // is loaded and the saved setting is reset to en-US.
            if (LanguagesString.Contains(lng.Name))
            {
                ressur.Source = new Uri($"Resources/Languages/lang.{lng.Name}.xaml", UriKind.Relative);
            }
            else
            {
                Settings.ClassSettings.Lang = "en-US";
                ressur.Source = new Uri("Resources/Languages/lang.en-US.xaml", UriKind.Relative);
            }

            var ThisResurs = Application.Current.Resources.MergedDictionaries
                .Where(d => d.Source != null && d.Source.OriginalString.StartsWith("Resources/Languages/lang.")).First();

            if (ThisResurs != null)
            {
                // Inserting at the old index keeps the dictionary's place among the merged
                // dictionaries, so its lookup priority against the others stays the same.
                var index = Application.Current.Resources.MergedDictionaries.IndexOf(ThisResurs);
                Application.Current.Resources.MergedDictionaries.Remove(ThisResurs);
                Application.Current.Resources.MergedDictionaries.Insert(index, ressur);
            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(ressur);
            }

            ThisResourceDictionary = ressur;

            // Handlers run on the application dispatcher thread, and Wait blocks until they have
            // finished.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(lng));
            })).Wait();

            return;
        }

        public void GetLanguage(out string lng)
        {
            lng = Thread.CurrentThread.CurrentUICulture.ToString();
        }

        public void GetLanguage(out CultureInfo lng)
        {
            lng = Thread.CurrentThread.CurrentUICulture;
        }

        public CultureInfo Language
        {
            get
            {
                GetLanguage(out CultureInfo lng);
                return lng;
            }
            set
            {
                SetLanguage(value);
            }
        }

        public string LanguageString
        {
            get
            {
                GetLanguage(out string lng);
                return lng;
            }
            set
            {
                SetLanguage(value);
            }
        }

        /// <summary>
        /// Returns the key itself when the loaded language lacks it. Otherwise {nl} becomes a
        /// newline before formatting, so "{0} files{nl}found" with 3 gives "3 files" and "found" on
        /// two lines.
        /// </summary>
        public string GetInLine_string(string s, params object[] f)
        {
            if (!ThisResourceDictionary.Contains(s))
                return s;

            return string.Format(Application.Current.Resources[s].ToString().Replace("{nl}", "\n"), f);
        }
    }

    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageChangedEventArgs(CultureInfo NewCurrentCulture)
        {
            this.NewCurrentCulture = NewCurrentCulture;
        }
        public CultureInfo NewCurrentCulture { get; private set; }
    }
}
