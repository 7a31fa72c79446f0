/*
 * Holds process-wide shared state as public static fields: the running application and window,
 * popup dialogs and their windows, the device and streamer, channel data, timers, a saved window
 * layout and the input card list. Ins lazily creates one SINGLETONCTXT through SingletonLock,
 * which checks and assigns m_Ctxt under a lock so concurrent first calls create only one instance.
 * The other fields have no synchronization, so callers on different threads must coordinate access
 * themselves.
 */
using System;
using System.Collections.Generic;

namespace ShareView
{
    static class StreamContext
    {
        #region singleton
        private static object syncRoot = new Object();
        //여러 스레드가 동시에 들어오는 것을 방지하기 위해 비공유 스레드 동기화 개체 syncRoot를 생성.

        public static void SingletonLock()
        {
            lock (syncRoot)
            {
                if (m_Ctxt == null)
                    m_Ctxt = new SINGLETONCTXT();
            }
        }
        /// <summary>
        /// Every read takes the lock, even after the instance exists.
        /// </summary>
        public static SINGLETONCTXT Ins
        {
            get
            {
                SingletonLock();
                return m_Ctxt;
            }
        }
        #endregion


        public static System.Windows.Application CURRENT_APPLICATION;
        public static System.Windows.Window CURRENT_WINDOW;
        public static System.Windows.Window CUSTOM_DIALOG;
        public static System.Windows.Window CHANNEL_LIST_DIALOG;
        public static System.Windows.Window DEVICE_SELECT_DIALOG;
        public static System.Windows.Window PROPERTY_PAGE_DIALOG;
        public static System.Windows.Window DROP_CHANNEL_DIALOG;
        public static ShareView.ChannelList_Popup m_channelList_Popup;
        public static ShareView.DropChannel_Popup m_dropChannel_Popup;
        public static ShareView.Device_Popup m_device_popup;
        public static ShareView.DevicePropertyPage_Popup m_devicePropertyPage_popup;
        public static ShareView.CustomDialog_Popup m_CustomDialog_popup;
        public static string chTitle;
        public static bool Ready_Device;
        public static bool readyListChannel;
        public static System.Data.DataRow tmp_channel_row;
        public static System.Collections.Generic.List<System.Data.DataRow> m_dr_list;
        public static System.String[] _focusChannel;
        public static System.Collections.Generic.List<System.Collections.Generic.List<System.String>> tunableChannel;
        public static Managed_Device dev;
        public static Managed_Streamer streamer;
        public static SINGLETONCTXT m_Ctxt;
        /// <summary>
        /// These equal the Win32 WM_DEVICECHANGE message and its DBT_DEVICEARRIVAL and
        /// DBT_DEVICEREMOVECOMPLETE event codes, used to recognize devices being attached or
        /// removed.
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        /// <summary>
        /// Computed once when the class initializes; BaseDirectory normally ends with a separator,
        /// which is why INI_FILE and LOG_FILE append names directly.
        /// </summary>
        public static string MODULE_BIN = System.AppDomain.CurrentDomain.BaseDirectory;
        public static System.String INI_FILE = System.AppDomain.CurrentDomain.BaseDirectory + "ShareView.ini";
        public static System.String LOG_FILE = System.AppDomain.CurrentDomain.BaseDirectory + "log\\ShareView.log";
        // Timer
        public static System.Windows.Threading.DispatcherTimer _dt = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Unlike the DispatcherTimer above, which ticks on the dispatcher thread, this timer
        /// raises Elapsed on thread-pool threads, so its handlers cannot touch WPF objects
        /// directly.
        /// </summary>
        public static System.Timers.Timer t = new System.Timers.Timer();

        public static bool Dropped_Channel;
        public static System.Drawing.Rectangle _reserveWindowRect;
        public static System.Windows.WindowState _reserveWindowState;
        public static System.Windows.WindowStyle _reserveWindowStyle;
        public static System.Windows.Visibility _reserveTitlebarVisibilty;

        public static bool enableChannelSearch;
        public static bool isRecordingNow = false;
        public static System.Collections.Generic.List<StreamContext.InputCardInfo> m_ICardList;


        /// <summary>
        /// A struct, so an element read from m_ICardList is a copy; changing its fields leaves the
        /// list unchanged unless the copy is stored back.
        /// </summary>
        public struct InputCardInfo
        {
            public KW.SDK.Streaming.HMESDK.hme_inputcard inputcardStruct;
            public DirectShowLib.IAMTVTuner iamTunerPtr;
            public DirectShowLib.IBaseFilter tunerfilter;
            public KW.SDK.Streaming.HMESDK._IR30InputCard IR30InputCard;
            public KW.SDK.Streaming.HMESDK.IOutputSurfaceKW m_outputsurfaceptr;
            public KW.SDK.Streaming.HMESDK.ISessionSurfaceKW m_outputSessionptr;
            public KW.SDK.Streaming.HMESDK.NRCallbackFn m_callback;
            public KW.SDK.Streaming.HMESDK.CaptionEvent m_captionEvent;
        }

    }
}
