/*
 * Keeps each application window type to one instance per session. A named mutex per application
 * type detects a second start, and a small named shared memory block lets the first instance
 * publish its window handle. A later instance reads that handle, restores, centres and focuses the
 * first window, and then exits. SingletonAction needs a running Application, since several of its
 * paths call Application.Current.Shutdown. The mapping created by the first instance is kept in a
 * static field, so it stays open for the life of that process.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;

namespace DormeNo
{
    public class SingletonUtil
    {
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        //显示/隐藏  Window.showWindowAsync(句柄,参数)
        [DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        /// <summary>
        /// Passed to ShowWindowAsync to restore a minimized or maximized window to its normal size
        /// and position.
        /// </summary>
        const int SW_SHOWNORMAL = 1;

        //设置为前置窗口
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "GetSystemMetrics")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
        public static extern int SystemParametersInfo(int uAction, int uParam, ref RECT lpvParam, int fuWinIni);
        [DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Auto)]
        private static extern int GetWindowRect(IntPtr hwnd, ref RECT lpRect);

        [DllImport("user32.dll", EntryPoint = "GetClientRect", CharSet = CharSet.Auto)]
        private static extern int GetClientRect(IntPtr hwnd, ref RECT lpRect);

        [DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll", EntryPoint = "MoveWindow", CharSet = CharSet.Auto)]
        public static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool BRePaint);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        public static extern bool SetWindowPos(
                                               IntPtr hWnd,
                                               int hWndInsertAfter,
                                               int X,
                                               int Y,
                                               int cx,
                                               int cy,
                                               int Flags);

        private const int HWND_TOPMOST = -1;
        private const int HWND_NOTOPMOST = -2;
        private const int SWP_NOMOVE = 2;
        private const int SWP_NOSIZE = 1;


        /// <summary>
        /// Selects the mutex name, shared memory name and window type that SingletonAction uses; a
        /// value outside the five members makes it shut the application down with exit code 1.
        /// </summary>
        public enum ApplicationType : byte
        {
            Camera = 1,
            AIPlus = 2,
            AIPlusBiz = 3,
            UniteLAVIE = 4,
            ZoomButton = 5,
        }

        internal static Mutex YouCamMutex { get; private set; }

        internal static Mutex AIChatMutex { get; private set; }

        internal static Mutex AIPlusBizMutex { get; private set; }

        internal static Mutex UniteLAVIEMutex { get; private set; }

        internal static Mutex ZoomButtonMutex { get; private set; }

        //mutex name
        private const string YouCamMutexName = "Local\\MUTEX_YOUCAM_FNKEY";
        private const string AIChatMutexName = "Local\\MUTEX_AICHAT_FNKEY";
        private const string AIPlusBizMutexName = "Local\\MUTEX_AIPLUSBIZ_FNKEY";
        private const string UniteLAVIEMutexName = "Local\\MUTEX_TORDALOR_UNITE_LAVIE";
        private const string ZoomButtonMutexName = "Local\\MUTEX_ZOOMBUTTON_FNKEY";

        //MemoryName
        private const string YouCamSharedMemoryName = "SHARED_MEMO_YOUCAM_FNKEY";
        private const string AIChatMemoryName = "SHARED_MEMO_AICHAT_FNKEY";
        private const string AIPlusBizSharedMemoryName = "SHARED_MEMO_AIPLUSBIZ_FNKEY";
        private const string UniteLAVIEMemoryName = "SHARED_MEMO_TORDALOR_UNITE_LAVIE";
        private const string ZoomButtonSharedMemoryName = "SHARED_MEMO_ZOOMBUTTON_FNKEY";
        /// <summary>
        /// Eight bytes hold one window handle, written as a 64-bit value at offset 0.
        /// </summary>
        private const int SharedMemorySize = 8;


        /// <summary>
        /// Keeping this open for the process's lifetime keeps the named block available to later
        /// instances; the window's SourceInitialized handler writes into it.
        /// </summary>
        internal static MemoryMappedFile Mmf;
        const int SPI_GETWORKAREA = 48;
        /// <summary>
        /// Matches the Win32 RECT layout, where Right and Bottom are exclusive edges, so width is
        /// Right - Left.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        /// <summary>
        /// Field order matches the Win32 WINDOWPLACEMENT layout, with its two points flattened into
        /// minX through maxY; length must be set to the struct size before GetWindowPlacement is
        /// called.
        /// </summary>
        public struct WINDOWPLACEMENT
        {
            public int length, flags, showCmd, minX, minY, maxX, maxY;
            public RECT rcNormalPosition;
        }

        #region Certification
        public static void SingletonAction(ApplicationType app)
        {
            // Starts as true so that only the mutex constructor in a matched case can mark this
            // start as a duplicate.
            bool createdNew = true;
            string TargetMemoryName = null;
            Type WindowType = null;

            switch (app)
            {
                case ApplicationType.Camera:
                    // The mutex is stored in a static property so the name stays taken for the
                    // life of the process. createdNew is false when another process already owns it.
                    YouCamMutex = new Mutex(true, YouCamMutexName, out createdNew);
                    TargetMemoryName = YouCamSharedMemoryName;
                    WindowType = typeof(CameraInstallWindow);
                    break;
                case ApplicationType.AIPlus:
                    AIChatMutex = new Mutex(true, AIChatMutexName, out createdNew);
                    TargetMemoryName = AIChatMemoryName;
                    WindowType = typeof(AIChatWindow);
                    break;
                case ApplicationType.AIPlusBiz:
                    AIPlusBizMutex = new Mutex(true, AIPlusBizMutexName, out createdNew);
                    TargetMemoryName = AIPlusBizSharedMemoryName;
                    WindowType = typeof(AIPlusBizWindow);
                    break;
                case ApplicationType.UniteLAVIE:
                    UniteLAVIEMutex = new Mutex(true, UniteLAVIEMutexName, out createdNew);
                    TargetMemoryName = UniteLAVIEMemoryName;
                    WindowType = typeof(UniteLAVIEWindow);
                    break;
                case ApplicationType.ZoomButton:
                    ZoomButtonMutex = new Mutex(true, ZoomButtonMutexName, out createdNew);
                    TargetMemoryName = ZoomButtonSharedMemoryName;
                    WindowType = typeof(ZoomButtonWindow);
                    break;
                default:
                    Application.Current.Shutdown(1);
                    return;
            }

            // A second instance tries to hand focus to the first one, then exits with code 1
            // whatever happens.
            if (!createdNew)
            {
                try
                {
                    // OpenExisting throws if the first instance has not yet created the mapping,
                    // because it takes the mutex before creating it; the empty catch turns that
                    // and any other failure into a plain exit.
                    using (var mmf = MemoryMappedFile.OpenExisting(TargetMemoryName))
                    using (var accessor = mmf.CreateViewAccessor())
                    {
                        IntPtr ptrValue;
                        accessor.Read(0, out ptrValue);

                        // Zero means the first instance's window has not reached SourceInitialized
                        // yet, so there is no handle to restore.
                        if (ptrValue != IntPtr.Zero)
                        {
                            HandleRunningInstance(ptrValue);
                        }
                    }
                }
                catch
                {
                }
                Application.Current.Shutdown(1);
                return;
            }
            else
            {
                // CreateOrOpen is used instead of CreateNew, so a block with the same name that is
                // already open in another process is reused instead of failing.
                Mmf = MemoryMappedFile.CreateOrOpen(TargetMemoryName, SharedMemorySize);

                // 创建窗口实例并写入句柄
                var window = (Window)Activator.CreateInstance(WindowType);
                // The native handle exists only from SourceInitialized on, so it is written then
                // and not right after construction; Show raises that event.
                window.SourceInitialized += (sender, args) =>
                {
                    var hwnd = new WindowInteropHelper(window).Handle;
                    using (var accessor = Mmf.CreateViewAccessor())
                    {
                        // The handle is widened to 64 bits to fill the eight-byte block, which a
                        // second instance reads back as an IntPtr at offset 0.
                        accessor.Write(0, (long)hwnd);
                    }
                };
                window.Show();
            }
            return;
        }
        /// <summary>
        /// Restores the window and moves it to the centre of the work area's size, keeping its
        /// restored (normal) window size. Then it optionally brings the window to the foreground.
        /// </summary>
        public static void HandleRunningInstance(IntPtr window, bool isForeground = true)
        {
            RECT workAreaSize = new RECT();
            // The work area is the part of the screen not covered by taskbars, in pixels; only its
            // size is used below, not its offset.
            SingletonUtil.SystemParametersInfo(SPI_GETWORKAREA, 0, ref workAreaSize, 0);
            int width = workAreaSize.Right - workAreaSize.Left;
            int height = workAreaSize.Bottom - workAreaSize.Top;
            // The normal position holds the restored window's size, also while it is minimized.
            WINDOWPLACEMENT placement = new WINDOWPLACEMENT { length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)) };
            SingletonUtil.GetWindowPlacement(window, ref placement);
            RECT appRect = placement.rcNormalPosition;
            int appWidth = appRect.Right - appRect.Left;
            int appHeight = appRect.Bottom - appRect.Top;

            // Restoring first makes a minimized or maximized window take its normal placement
            // before it is moved.
            ShowWindowAsync(window, SW_SHOWNORMAL);
            // Example: a 1920x1040 work area and an 800x600 window give position (560, 220).
            // The offsets are measured from the screen origin, not from the work area's Left/Top.
            MoveWindow(window, (width / 2 - appWidth / 2), (height / 2 - appHeight / 2), appWidth, appHeight, true);

            // With the default of true the window is brought forward; passing false restores and
            // centres it without focusing it.
            if (isForeground)
                SetForegroundWindow(window); //调用win函数
        }
        #endregion
    }
}
