/*
 * Shows one Windows toast notification announcing a switch to battery power and then exits, so
 * each run acts as a one-shot helper. At startup it hooks the toast activation event, checks the
 * first command-line argument, and shows the toast only when that argument is "Power".
 * Application.Current.Shutdown is then called whatever happened, and any exception on the way is
 * logged rather than shown. A click on a toast parses its arguments and calls Shutdown on the UI
 * dispatcher.
 */
using System;
using System.Windows;
using Microsoft.Toolkit.Uwp.Notifications;
using ToastProxy.Log;

namespace ToastProxy
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Body text of the battery toast: performance of CPU and graphics may be limited compared
        /// with running on the AC adapter.
        /// </summary>
        private readonly string Toast_Power_Content = "ACアダプター接続時に比べてCPU・グラフィックスのパフォーマンスが制限される場合があります。";
        private readonly string Toast_Title = "バッテリー駆動に切り替わりました";

        /// <summary>
        /// Called when application is initialized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            LogFile.WriteLog("Application_Startup");

            try
            {
                // Subscribed before any toast is shown, so activations from it reach the handler.
                ToastNotificationManagerCompat.OnActivated += ToastNotificationManagerCompat_OnActivated;

                // Only the first argument is compared; no argument or any other value shows
                // nothing and falls through to Shutdown.
                if (e.Args.Length >= 1)
                {
                    if (e.Args[0] == "Power")
                    {
                        ShowToast(Toast_Power_Content);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in ShowToast()\t" + ex.ToString());
            }

            // Placed after the try/catch so the process exits both after a toast is shown and
            // after a failure.
            Application.Current.Shutdown();
        }

        private void ShowToast(string content)
        {
            // Empty or whitespace content is skipped without showing or logging anything.
            if(string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            try
            {
                new ToastContentBuilder()
                .AddText(Toast_Title)
                .AddText(content)
                .Show();
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in ShowToast()\t" + ex.ToString());
            }
        }

        /// <summary>
        /// Triggered when user activated a toast notification.
        /// </summary>
        /// <param name="e"></param>
        private void ToastNotificationManagerCompat_OnActivated(ToastNotificationActivatedEventArgsCompat e)
        {
            // Obtain the arguments from the notification
            ToastArguments args = ToastArguments.Parse(e.Argument);

            // Need to dispatch to UI thread if performing UI operations
            Application.Current.Dispatcher.Invoke(delegate
            {
                // Shutdown is called once per parsed argument; if the parsed set is empty, it is
                // not called here.
                foreach (var arg in args)
                {
                    Application.Current.Shutdown();
                }
            });
        }
    }
}
