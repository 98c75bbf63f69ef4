using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using iSCTWizard;
using Microsoft.Win32;
using System.Windows.Markup;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Globalization;

namespace iSCTWizard
{
    public partial class App : Application
    {
        /// <summary>
        /// Starts true, so closing asks for confirmation; only Finish clears it.
        /// </summary>
        public static bool cancelling = true;
        /// <summary>
        /// Started with one argument, the wizard runs for a host: the argument is passed on to the
        /// control application and is the host's URI, started again when the wizard closes.
        /// </summary>
        public static bool IsDZMode = false;
        public static String DZCommandParam;
        public static String DZReturnURI;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Before the window is made, so that its constructor reads the spoofed cultures.
            SpoofLocale();
            if (1 == e.Args.Length)
            {
                IsDZMode = true;
                DZCommandParam = e.Args[0];
                DZReturnURI = e.Args[0];
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// The user or previous configuration can specify a locale for Wizard Page
        /// </summary>
        public static void SpoofLocale()
        {
            // A missing key yields null and leaves the thread cultures unchanged.
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey("Software\\Intel\\Intel Smart Connect Technology\\Always Updated"))
            {
                if (null != root)
                {
                    String localeName = null;
                    try
                    {
                        // A missing "Locale" value makes ToString throw, which is caught and
                        // treated as no locale.
                        localeName = root.GetValue("Locale").ToString();
                    }
                    catch
                    {
                        localeName = null;
                    }

                    if (null != localeName)
                    {
                        try
                        {
                            // Format should be of the form "de-DE" or other valid placeholder
                            CultureInfo cultureObject = new CultureInfo(localeName);
                            Thread.CurrentThread.CurrentCulture = cultureObject;
                            Thread.CurrentThread.CurrentUICulture = cultureObject;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, MessageBoxOptions.None);
                            App.Current.Shutdown(); 
                        }
                    }

                    root.Close();
                }

            }
        }
    }
}
