/*
 * Applies a locale name stored in the current user's registry as the calling thread's culture and
 * UI culture, and shuts the application down if that name is invalid.
 */
using System;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using System.Globalization;

namespace ISCTControl
{
  public class App : Application
  {
    public static void SpoofLocale()
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Intel\Intel Smart Connect Technology\Always Updated"))
      {
        if (key != null)
        {
          string locale;
          try
          {
            // A missing value makes GetValue return null, so ToString throws and the catch leaves
            // locale null, which skips the culture change.
            locale = key.GetValue("Locale").ToString();
          }
          catch
          {
              locale = null;
          }

          if (locale != null)
          {
            try
            {
              // An unrecognised name throws here, before either culture is changed.
              CultureInfo ci = new System.Globalization.CultureInfo(locale);
              Thread.CurrentThread.CurrentCulture = ci;
              Thread.CurrentThread.CurrentUICulture = ci;
            }
            catch (Exception ex)
            {
              MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, MessageBoxOptions.None);
              Application.Current.Shutdown();
            }
          }
          key.Close();

        }
      }
    }
  }
}
