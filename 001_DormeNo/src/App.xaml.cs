/*
 * Starts one of several helper modes chosen by the first command-line argument and cleans up
 * shared singleton objects on exit. Each of five recognised switches maps to a
 * SingletonUtil.ApplicationType value that is passed to SingletonUtil.SingletonAction. A missing
 * or unrecognised argument shuts the application down with exit code 1. On exit, the mutexes held
 * in SingletonUtil are released only after a zero exit code, and then they and SingletonUtil.Mmf
 * are disposed whatever the exit code was.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DormeNo
{
    public partial class App : System.Windows.Application 
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length != 0)
            {
                var parameter = e.Args[0];
                // Switches are compared exactly and case-sensitively, so "/camera" falls through
                // to the shutdown branch; "/AIChat" selects the AIPlus type.
                if (parameter == "/Camera")
                {
                    SingletonUtil.SingletonAction(SingletonUtil.ApplicationType.Camera);
                }
                else if(parameter == "/AIChat")
                {
                    SingletonUtil.SingletonAction(SingletonUtil.ApplicationType.AIPlus);
                }
                else if (parameter == "/AIPlusBiz")
                {
                    SingletonUtil.SingletonAction(SingletonUtil.ApplicationType.AIPlusBiz);
                }
                else if (parameter == "/UniteLAVIE")
                {
                    SingletonUtil.SingletonAction(SingletonUtil.ApplicationType.UniteLAVIE);
                }
                else if (parameter == "/ZoomButton")
                {
                    SingletonUtil.SingletonAction(SingletonUtil.ApplicationType.ZoomButton);
                }
                else
                {
                    Current.Shutdown(1);
                }
            }
            else
            {
                // Shutting down with code 1 also makes OnExit skip the mutex release step.
                Current.Shutdown(1);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // Release is attempted only after a normal zero-code exit; the catch swallows
            // failures, and an exception from one release skips the releases after it.
            if (e.ApplicationExitCode == 0)
            {
                try
                {
                    SingletonUtil.YouCamMutex?.ReleaseMutex();
                    SingletonUtil.AIChatMutex?.ReleaseMutex();
                    SingletonUtil.AIPlusBizMutex?.ReleaseMutex();
                    SingletonUtil.UniteLAVIEMutex?.ReleaseMutex();
                    SingletonUtil.ZoomButtonMutex?.ReleaseMutex();
                }
                catch
                {
                }
            }
            // Disposal runs for every exit code; the null-conditional calls skip any mutex that
            // was never created.
            SingletonUtil.YouCamMutex?.Dispose();
            SingletonUtil.AIChatMutex?.Dispose();
            SingletonUtil.AIPlusBizMutex?.Dispose();
            SingletonUtil.UniteLAVIEMutex?.Dispose();
            SingletonUtil.ZoomButtonMutex?.Dispose();
            SingletonUtil.Mmf?.Dispose();
        }
    }
}
