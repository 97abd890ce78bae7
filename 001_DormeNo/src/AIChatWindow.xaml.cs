/*
 * Shows a centred prompt with no taskbar entry. Its confirm button opens a Microsoft Store product
 * page and then closes the window, and its cancel and close buttons just close it. While the
 * window is open, changes to display settings pass its handle to
 * SingletonUtil.HandleRunningInstance with false.
 */
namespace DormeNo
{
    using Microsoft.Win32;
    using System;
    using System.Windows.Input;

    /// <summary>
    /// AIChatWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AIChatWindow
    {
        public AIChatWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.ShowInTaskbar = false;
            this.CloseBtn.ImageSource = "close";
            this.CancelBtn.ImageSource = "button_not_install";
            this.ConfirmBtn.ImageSource = "button_install";
            // This is a static event, so the subscription keeps the window reachable until
            // OnClosed removes it.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SingletonUtil.HandleRunningInstance(new System.Windows.Interop.WindowInteropHelper(this).Handle, false);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Turning Topmost on and straight off raises the window above others once without
            // pinning it there.
            this.Topmost = true;
            this.Topmost = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        private void CancelBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private async void ConfirmBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The window closes only after the launch call has completed.
            await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-windows-store://pdp/?ProductId=9MWDTJ45K7DR"));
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
                // DragMove throws when the left button is no longer down, and the empty catch
                // ignores that, so a stray click does nothing.
                this.DragMove();  // ウィンドウ移動
            }
            catch (Exception)
            {
            }
        }
    }
}
