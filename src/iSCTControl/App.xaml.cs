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

namespace iSCTControl
{
    public class App : Application
    {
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
