/*
 * Runs the wizard window that reads the agent's current settings, lets the user change them page
 * by page and writes them back on Finish. The constructor connects through iSCT.AgentConnect,
 * caches enable state, sleep duration, dawn, dusk and remote wake values in fields, picks a help
 * culture folder, fills the controls from the cached values and removes pages for features the
 * platform lacks; pastInitialization is set only at the end. The event handlers then update the
 * cached fields as the user works, and Wizard_OnFinishClick sends them through
 * PutCurrentISCTSettings, marks the wizard finished in the registry and can start the control
 * application. OnClosing asks for confirmation unless Finish ran, and in host mode starts the host
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using iSCTWizard.Controls;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Markup;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;


namespace iSCTWizard
{
    /// <summary>
    /// Interaction logic for WizardFrame.xaml
    /// </summary>
    public sealed partial class WizardFrame : System.Windows.Window
    {
        /// <summary>
        /// Subfolder of the startup path used for the help file; it starts as the UI culture tag
        /// and falls back to the language part and then to en.
        /// </summary>
        String cultureFolder;
        /// <summary>
        /// Agent values cached between the reads in the constructor and the writes on Finish;
        /// UInt32.MaxValue is treated as a failed read.
        /// </summary>
        UInt32 nISCTState;
        UInt32 nSleepDuration;
        UInt32 nDawn;
        UInt32 nDusk;
        UInt32 nRemoteWake;
        UInt32 nPlatformS4;
        UInt32 nPasswordState;
        /// <summary>
        /// Set to 1 by the constructor when the matching feature bit is present and left 0
        /// otherwise; they decide which pages are removed.
        /// </summary>
        UInt32 availablePW;
        UInt32 capablePW;
        UInt32 availableRW;
        UInt32 capableRW;
        /// <summary>
        /// False until the constructor has filled the controls, so events raised while initial
        /// values are set do not overwrite the cached fields.
        /// </summary>
        bool pastInitialization;
        /// <summary>
        /// Separator between the slider number and its message text; emptied for Korean.
        /// </summary>
        String localeSpace = " ";
        /// <summary>
        /// True while the slider thumb is being dragged, so ValueChanged skips the intermediate
        /// values and DragCompleted applies the final one.
        /// </summary>
        bool dragStarted = false;
        /// <summary>
        /// Placeholder texts, replaced from window resources in the constructor.
        /// </summary>
        String EnableButtonTop = "unInitEnable";
        String DisableButtonTop = "unInitDisable";
        String RWEnableButtonTop = "unInitRWEnable";
        String RWDisableButtonTop = "unInitRWDisable";

        /* retrieves all iSCT settings through the wizard and stores in appropriate locations*/
        Boolean GetCurrentISCTSettings()
        {
            // Remote wake, S4 capability and password state are read here too but take no part in
            // the success check below.
            nISCTState = iSCT.AgentConnect.isctGetEnableState();
            nSleepDuration = iSCT.AgentConnect.isctGetDaytimeSleepDuration();
            nDawn = iSCT.AgentConnect.isctGetDawnMinutes();
            nDusk = iSCT.AgentConnect.isctGetDuskMinutes();
            nRemoteWake = iSCT.AgentConnect.isctGetRemoteWakeState();
            nPlatformS4 = iSCT.AgentConnect.isctGetPlatformRemoteWakeOnS4Capability();
            nPasswordState = iSCT.AgentConnect.isctGetBiosOrDiskPasswordState();

            // Any of the four core values at UInt32.MaxValue counts as a failed read; the
            // constructor does not check this result and instead replaces zero or MaxValue times
            // with defaults.
            if (nISCTState == UInt32.MaxValue)
                return false;
            if (nSleepDuration == UInt32.MaxValue)
                return false;
            if (nDawn == UInt32.MaxValue)
                return false;
            if (nDusk == UInt32.MaxValue)
                return false;



            return true;
        }

        //
        //  Sends enable states and time information back to iSCT
        //       
        Boolean PutCurrentISCTSettings()
        {

            // The enable state is sent only when known, and any nonzero value counts as enabled.
            if (UInt32.MaxValue != nISCTState)
            {
                if (0 != nISCTState)
                    iSCT.AgentConnect.isctEnable();
                else
                    iSCT.AgentConnect.isctDisable();
            }

            // The times are sent unconditionally; after a completed constructor they hold either
            // user choices or the defaults 15 * 60, 19 * 60 and 7 * 60.
            iSCT.AgentConnect.isctSetDaytimeSleepDuration(nSleepDuration);
            iSCT.AgentConnect.isctSetDuskMinutes(nDusk);
            iSCT.AgentConnect.isctSetDawnMinutes(nDawn);

            // Remote wake follows the same rule as the enable state: skipped at MaxValue, enabled
            // for any nonzero value.
            if (UInt32.MaxValue != nRemoteWake)
            {
                if (0 != nRemoteWake)
                    iSCT.AgentConnect.isctEnableRemoteWake();
                else
                    iSCT.AgentConnect.isctDisableRemoteWake();
            }

            // Always reports success; the results of the agent calls are not examined.
            return true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // True unless Finish cleared it, so the title bar close button and Cancel both arrive
            // here and ask first.
            if (App.cancelling)
            {
                // Arabic and Hebrew UI cultures get the same prompt with right-to-left reading and
                // right alignment.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("ar", StringComparison.OrdinalIgnoreCase) || System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("he", StringComparison.OrdinalIgnoreCase))
                {
                    // No is the default result, so the prompt defaults to keeping the wizard open.
                    MessageBoxResult cancelWizard = MessageBox.Show(this.FindResource("ConfirmCancelMessage") as string, "", MessageBoxButton.YesNo, MessageBoxImage.Error, MessageBoxResult.No, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                    if (MessageBoxResult.No == cancelWizard)
                    {
                        // Cancelling and returning skips both the base call and the host relaunch,
                        // so the window stays as it was.
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    MessageBoxResult cancelWizard = MessageBox.Show(this.FindResource("ConfirmCancelMessage") as string, "", MessageBoxButton.YesNo, MessageBoxImage.Error, MessageBoxResult.No);
                    if (MessageBoxResult.No == cancelWizard)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                base.OnClosing(e);
                // The host is started again only once closing has been confirmed.
                CloseThroughDZ();
            }
            else
            {
                base.OnClosing(e);
                CloseThroughDZ();
            }


        }

        /// <summary>
        /// Relaunch hosting application (if DZ).
        /// </summary>
        private static void CloseThroughDZ()
        {
            // The launch runs on its own thread and swallows any exception, so a failure to start
            // the host never stops the window from closing.
            if (App.IsDZMode)
            {
                //Relaunch host app
                Thread ReturnThread = new Thread(() =>
                {
                    try
                    {
                        System.Diagnostics.Process.Start(App.DZReturnURI);
                    }
                    catch { }
                });
                ReturnThread.Start();
            }
        }

        public WizardFrame()
        {
            // Initialize culture info
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
            // Holds the IETF tag of the UI culture, e.g. de-DE, until it is trimmed to an existing
            // folder below.
            cultureFolder = this.Language.ToString();

            // Used to track user's choice
            try
            {
                // CreateSubKey opens the key or creates it, so from the first run a Wizard value
                // of 0 exists until Finish sets it to 1.
                using (RegistryKey userRoot = Registry.CurrentUser.CreateSubKey("Software\\Intel\\Intel Smart Connect Technology\\Always Updated"))
                {
                    String wizardFinish = "";
                    try
                    {
                        // wizardFinish parameter used to validate that the wizard was fully completed
                        wizardFinish = (String)userRoot.GetValue("Wizard");
                        if (null == wizardFinish)
                        {
                            userRoot.SetValue("Wizard", 0, RegistryValueKind.DWord);
                        }
                    }
                    catch { }
                    userRoot.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            try
            {
                // The connection must come before any read; an exception anywhere in this block
                // skips the rest of the setup and leaves pastInitialization false, so the handlers
                // change nothing.
                iSCT.AgentConnect.isctConnect();
                GetCurrentISCTSettings();

                FeatureAvailability nFeatureAvailability = iSCT.AgentConnect.GetFeatureAvailability();
                if ((nFeatureAvailability & FeatureAvailability.E_ISCT_FEATURE_AVAILABLE_PW) != 0)
                    availablePW = 1;

                FeatureCapability nFeatureCapability = iSCT.AgentConnect.GetFeatureCapability();
                if ((nFeatureCapability & FeatureCapability.E_ISCT_FEATURE_CAPABLE_PW) != 0)
                    capablePW = 1;

                if ((nFeatureAvailability & FeatureAvailability.E_ISCT_FEATURE_AVAILABLE_RW) != 0)
                    availableRW = 1;

                if ((nFeatureCapability & FeatureCapability.E_ISCT_FEATURE_CAPABLE_RW) != 0)
                    capableRW = 1;

                // Validate cultureFolder to include only properly formatted the options
                string[] folders = cultureFolder.Split('-');
                if (String.Compare(cultureFolder, "ko-KR", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    localeSpace = "";
                    cultureFolder = folders[0];
                }
                else if (String.Compare(cultureFolder, "zh-CN", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    cultureFolder = "zh-CN";
                }
                else if (String.Compare(cultureFolder, "zh-TW", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    cultureFolder = "zh-TW";
                }
                else if (!(Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\" + cultureFolder)))
                    cultureFolder = folders[0];

                // This last check covers every case above, so a folder that still does not exist
                // ends at en.
                if (! (Directory.Exists(System.Windows.Forms.Application.StartupPath + "\\" + cultureFolder)))
                    cultureFolder = "en";

                InitializeComponent();
                // The presentation model becomes the binding source for the XAML.
                this.DataContext = new WizardFramePresentationModel();

                EnableButtonTop = this.FindResource("EnableButtonTop") as string;
                DisableButtonTop = this.FindResource("DisableButtonTop") as string;
                // Any nonzero state shows as checked, and the toggle content names the action it
                // offers, so an enabled feature shows the disable text.
                EnableToggle.IsChecked = (0 == nISCTState ? false : true);
                EnableToggle.Content = (EnableToggle.IsChecked == false ? EnableButtonTop : DisableButtonTop);
                if ((EnableToggle.IsChecked == true))
                    EnDisableMessage.Text = this.FindResource("DisableMessage") as string;
                else
                    EnDisableMessage.Text = this.FindResource("EnableMessage") as string;

                //Intialize Remote Wake Page Elements
                RWEnableButtonTop = this.FindResource("RWEnableButtonTop") as string;
                RWDisableButtonTop = this.FindResource("RWDisableButtonTop") as string;
                // A remote wake value of MaxValue from a failed read also shows as checked,
                // because only 0 counts as off.
                RWToggle.IsChecked = (0 == nRemoteWake ? false : true);
                RWToggle.Content = (RWToggle.IsChecked == false ? RWEnableButtonTop : RWDisableButtonTop);
                if ((RWToggle.IsChecked == true))
                    RWEnDisableMessage.Text = this.FindResource("RWDisableMessage") as string;
                else
                    RWEnDisableMessage.Text = this.FindResource("RWEnableMessage") as string;
                
                // Create 24 time values
                DuskComboBox.Items.Clear();
                DawnComboBox.Items.Clear();
                ComboBoxItem newItem;
                DateTime time;
                // One item per hour from 0 to 23 in both boxes, so a selected index equals the
                // hour; the fixed date only supplies a day and the current culture's short time
                // pattern formats it, e.g. 19:00 or 7:00 PM.
                for (int i = 0; i < 24; i++)
                {
                    newItem = new ComboBoxItem();
                    time = new DateTime(2008, 3, 9, i, 0, 0, 0);
                    newItem.Content = String.Format(CultureInfo.CurrentCulture, "{0:t}", time);
                    DuskComboBox.Items.Add(newItem);

                    newItem = new ComboBoxItem();
                    newItem.Content = String.Format(CultureInfo.CurrentCulture, "{0:t}", time);
                    DawnComboBox.Items.Add(newItem);

                }
                
                // 0 and MaxValue take the defaults: dawn index 7, dusk 19, slider 15, and the
                // fields take them too, so Finish writes what is shown. Otherwise minutes divide
                // down to the hour, e.g. 450 gives index 7.
                if ((nDawn > 0) && (nDawn < UInt32.MaxValue))
                    DawnComboBox.SelectedIndex = (int)(nDawn / 60);
                else
                {
                    DawnComboBox.SelectedIndex = 7;
                    nDawn = 7 * 60;
                }

                if ((nDusk > 0) && (nDusk < UInt32.MaxValue))
                    DuskComboBox.SelectedIndex = (int)(nDusk / 60);
                else
                {
                    DuskComboBox.SelectedIndex = 19;
                    nDusk = 19 * 60;
                }

                // The slider shows the stored duration divided by 60 with the remainder dropped,
                // e.g. 900 shows 15.
                if ((nSleepDuration > 0) && (nSleepDuration < UInt32.MaxValue))
                    SleepDurationSlider.Value = nSleepDuration / 60;
                else
                {
                    SleepDurationSlider.Value = 15;
                    nSleepDuration = 15 * 60;
                }

                // The text is the slider number, the separator and a resource string, e.g. "15"
                // then a space then the rest; Korean has no space.
                SleepDurationMessage.Text = SleepDurationSlider.Value.ToString(CultureInfo.CurrentCulture) + localeSpace + this.FindResource("WillUpdateMessagePart2").ToString();

                // Disable features not available
                if (0 == availablePW)
                {
                    // Removing the three periodic wake pages by name also hides
                    // ProvidingPWMessage.
                    m_Wizard.Items.Remove(this.FindName("periodicWakePage0"));
                    m_Wizard.Items.Remove(this.FindName("periodicWakePage1"));
                    m_Wizard.Items.Remove(this.FindName("periodicWakePage2"));
                    ProvidingPWMessage.Visibility = Visibility.Hidden;
                }
                // The remote wake page is removed if the feature is either unavailable or not
                // capable.
                if (0 == availableRW)
                {
                    m_Wizard.Items.Remove(this.FindName("remoteWakePage"));
                }

                if (0 == capableRW)
                {
                    m_Wizard.Items.Remove(this.FindName("remoteWakePage"));
                }


                this.InvalidateVisual();
                // Set last, so the handlers start updating the cached fields only after every
                // control holds its initial value.
                pastInitialization = true;

            }
            catch (Exception ex)
            {
                // The failure is reported but not rethrown, so construction still completes.
                MessageBox.Show("Error in Init" + ex.Message);

                Console.WriteLine("Init failed in WizardFrame window: " + ex.Message);
            }
        }

        #region Callbacks

        private void Wizard_OnFinishClick(object sender, RoutedEventArgs e)
        {
            // Cleared before Close, so OnClosing skips the confirmation and goes straight to the
            // host relaunch check.
            App.cancelling = false;

            // The cached values, including any defaults the constructor chose, go to the agent.
            PutCurrentISCTSettings();

            using (RegistryKey userRoot = Registry.CurrentUser.CreateSubKey("Software\\Intel\\Intel Smart Connect Technology\\Always Updated"))
            {

                if (null != userRoot)
                {
                    // Used to track user's choice
                    userRoot.SetValue("Wizard", 1, RegistryValueKind.DWord);

                    userRoot.Close();
                }
            }

            // Demand execution permission before launching desktop app
            IStackWalk sw = new SecurityPermission(SecurityPermissionFlag.Execution);
            // The control application is started only when the user ticked the box.
            if (true == OpenControlCheckBox.IsChecked)
            {
                sw.Demand();
                // In host mode the host argument goes to the control application, and IsDZMode is
                // cleared so CloseThroughDZ does not start the host as well.
                if (App.IsDZMode)
                {
                    Process.Start(System.Windows.Forms.Application.StartupPath + "\\iSCTControl.exe", App.DZCommandParam);
                    App.IsDZMode = false;
                }
                else
                {
                    Process.Start(System.Windows.Forms.Application.StartupPath + "\\iSCTControl.exe");
                }
            }
            Close();
        }

        private void Wizard_OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            if (!Directory.Exists(System.Windows.Forms.Application.StartupPath + cultureFolder))
                System.Windows.Forms.Help.ShowHelp(null, System.Windows.Forms.Application.StartupPath + "\\" + cultureFolder + "\\iSCTHelp.chm");
            else
            {
                MessageBox.Show("Error Help Topics cannot be located at " + System.Windows.Forms.Application.StartupPath + cultureFolder, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.None, MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
                System.Windows.Forms.Help.ShowHelp(null, System.Windows.Forms.Application.StartupPath + "en" + "\\iSCTHelp.chm");
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Make sure that the network connection is available
            // otherwise go directly to help file - otherwise user
            // may be stuck on a page that opens a failed browser

            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                // The network connection isn't there
                // Jump to help directly
                Help_Click(sender, e);  
            }
            else
            {
                // The hyperlink's URI is handed to the shell; launch failures are swallowed.
                Hyperlink hyperlinkSender = (Hyperlink)sender;
                string command = hyperlinkSender.NavigateUri.ToString();

                try
                {
                    Process.Start(command);
                }
                catch { }
            }
        }        

        private void s4_enabled_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Reads IsChecked rather than assuming a state, so the same handler gives either result
        /// and sets nISCTState to 1 or 0.
        /// </summary>
        private void EnableToggle_Checked(object sender, RoutedEventArgs e)
        {
            if (pastInitialization)
            {
                if ((EnableToggle.IsChecked == true))
                {
                    EnableToggle.Content = DisableButtonTop;
                    EnDisableMessage.Text = this.FindResource("DisableMessage") as string;
                    nISCTState = 1;
                }
                else
                {
                    EnableToggle.Content = EnableButtonTop;
                    EnDisableMessage.Text = this.FindResource("EnableMessage") as string;
                    nISCTState = 0;
                }
            }
        }

        private void SleepDurationSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ApplySleepDuration(((Slider)sender).Value);
            dragStarted = false;
        }

        private void SleepDurationSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted = true;
        }

        /// <summary>
        /// Clicks and keys apply at once; while the thumb is dragged, updates wait for
        /// DragCompleted.
        /// </summary>
        private void SleepDurationSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (false == dragStarted)
                ApplySleepDuration(e.NewValue);
        }

        private void ApplySleepDuration(double thumbValue)
        {
            if (pastInitialization)
            {
                try
                {
                    // Example: a thumb value of 20 stores 1200; the cast drops any fraction left
                    // after multiplying, so 20.5 stores 1230.
                    nSleepDuration = (uint)(60 * thumbValue);
                    if (SleepDurationMessage != null)
                        SleepDurationMessage.Text = SleepDurationSlider.Value.ToString(CultureInfo.CurrentCulture) + localeSpace + this.FindResource("WillUpdateMessagePart2").ToString();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        private void DuskComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pastInitialization)
            {
                // The index is the hour, so index 19 stores 1140; only whole hours can be chosen,
                // and a loaded value such as 1170 becomes a whole hour once changed.
                nDusk = (uint)(60 * DuskComboBox.SelectedIndex);
            }
        }

        private void DawnComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pastInitialization)
            {
                // Same mapping as dusk, e.g. index 7 stores 420.
                nDawn = (uint)(60 * DawnComboBox.SelectedIndex);
            }
        }

        /// <summary>
        /// Mirrors EnableToggle_Checked for remote wake; Finish sends the 1 or 0 through
        /// PutCurrentISCTSettings.
        /// </summary>
        private void RWToggle_Checked(object sender, RoutedEventArgs e)
        {
            if (pastInitialization)
            {
                if ((RWToggle.IsChecked == true))
                {
                    RWToggle.Content = RWDisableButtonTop;
                    RWEnDisableMessage.Text = this.FindResource("RWDisableMessage") as string;
                    nRemoteWake = 1;
                }
                else
                {
                    RWToggle.Content = RWEnableButtonTop;
                    RWEnDisableMessage.Text = this.FindResource("RWEnableMessage") as string;
                    nRemoteWake = 0;
                }
            }
        }
        #endregion Callbacks
    }
}
