/*
 * Shows a small dialog that can open the Windows Magnifier settings page, with a "never show
 * again" checkbox that is saved as an empty marker file under LocalApplicationData. If that marker
 * file already exists, the constructor asks the application to shut down. The colour theme comes
 * from the AppsUseLightTheme registry value: ApplyTheme swaps the Light or Dark resource
 * dictionary in the application resources and then redraws the checkbox image. The theme is
 * re-read when a General user-preference change is reported, and display-settings changes pass
 * this window's handle to SingletonUtil.HandleRunningInstance. The checkbox state is only written
 * when the window is closing, so every close path (Cancel, the close button and opening settings)
 * saves it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using Windows.System;

namespace DormeNo
{
    public partial class ZoomButtonWindow : Window
    {
        public enum AppTheme { Light, Dark }
        /// <summary>
        /// Toggled by the checkbox and read only in the Closing handler, where a true value creates
        /// the marker file.
        /// </summary>
        private bool _NeverShowFlag;
        private AppTheme _AppTheme;
        private const string RegistryKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
        private const string RegistryValueName = "AppsUseLightTheme";

        public ZoomButtonWindow()
        {
            InitializeComponent();
            // Shutdown is only requested here; the rest of the constructor still runs.
            if (!CheckIsNeedLaunch())
            {
                Application.Current.Shutdown();
            }
            this.ShowInTaskbar = false;
            InitTheme();
            // SystemEvents are static, so these subscriptions keep the window reachable until
            // OnClosed removes them.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
            this.Closing += ZoomButtonWindow_Closing;
        }

        private void ZoomButtonWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_NeverShowFlag)
            {
                WriteNeverShowFlag();
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SingletonUtil.HandleRunningInstance(new WindowInteropHelper(this).Handle, false);
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Other preference categories are ignored; only General re-reads the registry theme.
            if (e.Category == UserPreferenceCategory.General)
            {
                ApplySystemTheme();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void OpenSettingBtn_Click(object sender, RoutedEventArgs e)
        {
            // The settings page launch is awaited before Close, and Close raises Closing, which
            // saves the checkbox flag.
            await Launcher.LaunchUriAsync(new Uri("ms-settings:easeofaccess-magnifier"));
            Close();
            return;
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left mouse button is not down; that exception is
                // deliberately ignored.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        private void CheckboxBtn_Click(object sender, RoutedEventArgs e)
        {
            ChangeCheckboxStatus();
        }

        /// <summary>
        /// With changeStatus false, the flag is left unchanged and only the image is redrawn;
        /// ApplyTheme uses this after a theme switch.
        /// </summary>
        private void ChangeCheckboxStatus(bool changeStatus = true)
        {
            if (changeStatus)
            {
                _NeverShowFlag = !_NeverShowFlag;
            }
            // The image key combines flag and theme; for example, a true flag under Dark gives
            // "ZoomButton/CheckBox_ON_dark".
            if (_NeverShowFlag)
            {
                if (_AppTheme == AppTheme.Light)
                {
                    CheckboxBtn.ImageSource = "ZoomButton/CheckBox_ON_light";
                }
                else
                {
                    CheckboxBtn.ImageSource = "ZoomButton/CheckBox_ON_dark";
                }
            }
            else
            {
                if (_AppTheme == AppTheme.Light)
                {
                    CheckboxBtn.ImageSource = "ZoomButton/CheckBox_OFF_light";
                }
                else
                {
                    CheckboxBtn.ImageSource = "ZoomButton/CheckBox_OFF_dark";
                }
            }
        }

        private void WriteNeverShowFlag()
        {
            try
            {
                var localSettingPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (localSettingPath != null)
                {
                    var neverShowPath = Path.Combine(localSettingPath, @"CALTETIX\HWNT\ZoomButton");
                    if (!Directory.Exists(neverShowPath))
                    {
                        Directory.CreateDirectory(neverShowPath);
                    }
                    // Only the file's presence matters: File.Create makes an empty file, or
                    // truncates an existing one, and the returned stream is closed at once so no
                    // handle stays open.
                    File.Create(Path.Combine(neverShowPath, "NeverShow")).Close();
                }
            }
            catch
            {
            }
        }

        private bool CheckIsNeedLaunch()
        {
            // Starts as true, so a missing folder, missing file or any exception lets the dialog
            // launch; only an existing marker file returns false.
            var isNeedLaunch = true;
            try
            {
                var localSettingPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (localSettingPath != null)
                {
                    var neverShowPath = Path.Combine(localSettingPath, @"CALTETIX\HWNT\ZoomButton");
                    if (Directory.Exists(neverShowPath))
                    {
                        isNeedLaunch = !File.Exists(Path.Combine(neverShowPath, "NeverShow"));
                    }
                }
            }
            catch 
            {
            }
            return isNeedLaunch;
        }

        public void InitTheme()
        {
            ApplySystemTheme();
            if (_AppTheme == AppTheme.Light)
            {
                // At construction _NeverShowFlag is still false, so the unchecked image for the
                // current theme is shown.
                CheckboxBtn.ImageSource = "ZoomButton/CheckBox_OFF_light";
            }
            else
            {
                CheckboxBtn.ImageSource = "ZoomButton/CheckBox_OFF_dark";
            }
        }

        public AppTheme GetCurrentSystemTheme()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
                {
                    var val = key?.GetValue(RegistryValueName);
                    // A missing registry key or value is treated as Light.
                    if (val == null) return AppTheme.Light;

                    // Any positive value means Light and 0 means Dark; a value that is not an int
                    // fails the cast and the catch returns Light.
                    return (int)val > 0 ? AppTheme.Light : AppTheme.Dark;
                }
            }
            catch
            {
                return AppTheme.Light;
            }
        }

        public void ApplySystemTheme()
        {
            var currentTheme = GetCurrentSystemTheme();
            _AppTheme = currentTheme;
            ApplyTheme(currentTheme);
        }

        public void ApplyTheme(AppTheme theme)
        {
            // Matches are collected first because removing items from MergedDictionaries while
            // enumerating it would throw.
            var toRemove = new System.Collections.Generic.List<ResourceDictionary>();
            foreach (var dict in Application.Current.Resources.MergedDictionaries)
            {
                // Any merged dictionary whose source contains "LightMode" or "DarkMode" is
                // removed, not only the ones this window added.
                if (dict.Source != null &&
                    (dict.Source.OriginalString.Contains("LightMode") ||
                    dict.Source.OriginalString.Contains("DarkMode")))
                {
                    toRemove.Add(dict);
                }
            }
            foreach (var dict in toRemove)
            {
                Application.Current.Resources.MergedDictionaries.Remove(dict);
            }

            var newThemeUri = theme == AppTheme.Light
                ? new Uri("Themes/ZoomButtonLightModeResourceDictionary.xaml", UriKind.Relative)
                : new Uri("Themes/ZoomButtonDarkModeResourceDictionary.xaml", UriKind.Relative);

            var themeDict = new ResourceDictionary { Source = newThemeUri };
            // The new dictionary is appended last, so its keys win over earlier merged
            // dictionaries during lookup.
            Application.Current.Resources.MergedDictionaries.Add(themeDict);
            ChangeCheckboxStatus(false);
        }
    }
}
