/*
 * A small dialog, centred and kept out of the taskbar, that offers an install. Confirming opens a
 * Microsoft Store product page and then closes; declining only closes. While it is open, display
 * setting changes pass its window handle to SingletonUtil. The handler is removed in OnClosed so
 * the static SystemEvents event stops holding the closed window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Windows.Foundation;
using Windows.System;

namespace DormeNo
{
    public partial class CameraInstallWindow : Window
    {
        public CameraInstallWindow()
        {
            InitializeComponent();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ShowInTaskbar = false;
            TitleBar.IconSource = "icon_camera";
            CancelBtn.ImageSource = "button_not_install";
            ConfirmBtn.ImageSource = "button_install";
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // The handle is only valid once the window has been shown, which is the only time this
            // event is subscribed.
            SingletonUtil.HandleRunningInstance(new System.Windows.Interop.WindowInteropHelper(this).Handle, false);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Setting Topmost on and straight off brings the window to the front without leaving
            // it always on top.
            this.Topmost = true;
            this.Topmost = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private async void ConfirmBtn_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only after the launch call finishes.
            await Launcher.LaunchUriAsync(new Uri("ms-windows-store://pdp/?ProductId=9WZDNCRFJBBG"));
            this.Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException if the left button is no longer
                // pressed; the catch drops that case.
                this.DragMove();
            }
            catch (Exception)
            {
            }
        }
    }
}
