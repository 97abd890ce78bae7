/*
 * Prompts about a missing app, with one of two layouts chosen by WindowsIOTChecker.IsWindowsIoT().
 * On an IoT machine it offers only a close button and a "don't show again" checkbox. If the box is
 * ticked when the window closes, an empty NeverShow marker file is left under ProgramData, and on
 * later runs CheckIsNeedLaunch finds it and the constructor shuts the application down. On other
 * machines the checkbox is hidden and the confirm button opens a Microsoft Store product page.
 * Display-settings changes go to SingletonUtil.HandleRunningInstance until the window closes.
 */
namespace DormeNo
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// AIPlusBizWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AIPlusBizWindow
    {
        /// <summary>
        /// Holds the checkbox state: it starts unticked, only ChangeCheckboxStatus flips it, and it
        /// is read only while the window is closing.
        /// </summary>
        private bool _NeverShowFlag = false;
        /// <summary>
        /// Computed once so that the constructor and the Closing handler act on the same answer.
        /// </summary>
        private bool _IsIOTMachine = false;
        public AIPlusBizWindow()
        {
            InitializeComponent();
            this._IsIOTMachine = WindowsIOTChecker.IsWindowsIoT();
            // The marker is checked only on IoT machines, so a marker left on disk has no effect
            // on other machines.
            if (this._IsIOTMachine && !this.CheckIsNeedLaunch())
            {
                // Shutdown(0) ends the application with exit code 0 but does not return from this
                // constructor, so the code below still runs.
                Application.Current.Shutdown(0);
            }
            this.ShowInTaskbar = false;
            this.CloseBtn.ImageSource = "close";
            this.CheckboxBtn.ImageSource = "box_no check";
            this.ConfirmBtn.ImageSource = "button_install";
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            if (this._IsIOTMachine)
            {
                this.CancelBtn.ImageSource = "button_close";
                this.ConfirmBtn.Visibility = System.Windows.Visibility.Collapsed;
                this.ContentText.Text = "AI Plus Bizがインストールされていません。\r\nインストール方法については活用ガイドを参照してください。";
                // The IoT layout is taller, 221 against 180, to make room for the checkbox row
                // that the other layout collapses.
                this.Height = 221;
            }
            else
            {
                this.CancelBtn.ImageSource = "button_not_install";
                this.CheckboxControl.Visibility = System.Windows.Visibility.Collapsed;
                this.ContentText.Text = "AI Plus Bizがインストールされていません。\r\nMicrosoft Storeを起動し、アプリをインストールしますか？";
                this.Height = 180;
            }
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Every button here ends in Close(), which raises Closing, so the marker is written
            // whichever way the user dismisses the window.
            this.Closing += AIPlusBizWindow_Closing;
        }

        private void AIPlusBizWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // The marker is written only if the box is ticked at close time, so ticking and then
            // unticking leaves nothing on disk.
            if(this._IsIOTMachine && this._NeverShowFlag)
            {
                this.WriteNeverShowFlag();
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SingletonUtil.HandleRunningInstance(new System.Windows.Interop.WindowInteropHelper(this).Handle, false);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Topmost = true;
            this.Topmost = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        private void CancelBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private async void ConfirmBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-windows-store://pdp/?ProductId=9N0HKSLV2WSZ"));
            this.Close();
        }

        private void Close_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();  // ウィンドウ移動
            }
            catch (Exception)
            {
            }
        }

        private void CheckboxBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ChangeCheckboxStatus();
        }

        private void CheckboxContentBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ChangeCheckboxStatus();
        }

        private void ChangeCheckboxStatus()
        {
            // The image is picked from the old state before the flag flips, so it shows the new
            // state: false shows the checked image and then becomes true.
            if (this._NeverShowFlag)
            {
                this.CheckboxBtn.ImageSource = "box_no check";
            }
            else
            {
                this.CheckboxBtn.ImageSource = "box_checked";
            }
            this._NeverShowFlag = !this._NeverShowFlag;
        }

        private void WriteNeverShowFlag()
        {
            // Any failure, such as a missing permission, is swallowed, and the prompt simply
            // appears again on the next run.
            try
            {
                var programData = System.Environment.GetEnvironmentVariable("PROGRAMDATA"); //デフォルトはC:\ProgramData
                if (programData != null)
                {
                    // CheckIsNeedLaunch builds the same directory and file name, so the two must
                    // stay in step or the marker is never found.
                    var neverShowDir = System.IO.Path.Combine(programData, "CALTETIX\\AIPlusBizKeyConfig");
                    if (!Directory.Exists(neverShowDir))
                    {
                        Directory.CreateDirectory(neverShowDir);
                    }
                    // File.Create makes an empty file or truncates an existing one, and Close
                    // releases the handle at once; only the file's presence matters.
                    File.Create(System.IO.Path.Combine(neverShowDir, "NeverShow")).Close();
                }
            }
            catch
            {

            }
        }
        private bool CheckIsNeedLaunch()
        {
            // Stays true, so the prompt shows, unless PROGRAMDATA is set, the directory exists and
            // NeverShow is in it; any exception also leaves it true.
            bool ret = true;
            try
            {
                var programData = System.Environment.GetEnvironmentVariable("PROGRAMDATA"); //デフォルトはC:\ProgramData
                if (programData != null)
                {
                    var neverShowDir = System.IO.Path.Combine(programData, "CALTETIX\\AIPlusBizKeyConfig");
                    if (Directory.Exists(neverShowDir))
                    {
                        ret = !File.Exists(Path.Combine(neverShowDir, "NeverShow"));
                    }
                }
            }
            catch
            {

            }
            return ret;
        }
    }
}
