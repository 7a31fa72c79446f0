// Stand-in for the HS602 streaming box's native SDK and for the box behind it: a device, not
// rebuilt here. It holds the unmanaged TalviVel.TSStreaming object and one Module1 function per
// call that TalviVel.GC.TSStreaming makes, and answers from its own state the way ShareView reads
// the answers. No network, video or encoder is involved.
// Settings, read when the native object is created:
//   TSSTREAMING_BOXES     comma-separated IPv4 addresses a scan finds (127.0.0.1 when unset)
//   TSSTREAMING_FIRMWARE  firmware date as yyMMdd (141128 when unset)
//   TSSTREAMING_SIGNAL    resolution code on the HDMI input (27 when unset; 22 = no signal)
//   TSSTREAMING_HDCP      1 when the HDMI content is HDCP-protected (0 when unset)
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace TalviVel
{
    /// <summary>
    /// The native streaming object: one per TalviVel.GC.TSStreaming, in unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct TSStreaming
    {
        public const int MaxBoxes = 20;
        public const int HDMI = 3;
        public const int NoSignal = 22;

        public fixed int Boxes[MaxBoxes];
        public int BoxCount;
        public int Firmware;
        public int Signal;
        public int HDCP;

        public int Connected;
        public int ConnectedIP;
        public int InputSource;
        public int Width, Height;
        public int AvgBitrate, MinBitrate, MaxBitrate;
        public int Brightness, Contrast, Hue, Saturation;
        public int AudioSource, Broadcast, Quality, FPS, Volume, RecordStatus;
        public fixed int LED[2];

        public int RTMPWebsite, RTMPQuality, Live;
        public IntPtr RTMPURL, RTMPID;

        public int STDAvgBitrate, STDMinBitrate, STDMaxBitrate;
        public int STDWidth, STDHeight;
        public int STDBrightness, STDContrast, STDHue, STDSaturation;
        public int STDAudioSource, STDQuality, STDHDCPProtected;

        public int Graph, Playing;
        /// <summary>GCHandle of the open recording file, or zero.</summary>
        public IntPtr CaptureFile;
    }

    public static unsafe class Module1
    {
        public static TSStreaming* TSStreaming_create(string pName)
        {
            TSStreaming* p = (TSStreaming*)Marshal.AllocHGlobal(sizeof(TSStreaming));
            *p = default(TSStreaming);
            string boxes = Environment.GetEnvironmentVariable("TSSTREAMING_BOXES") ?? "127.0.0.1";
            foreach (string box in boxes.Split(','))
            {
                if (box.Trim().Length > 0 && p->BoxCount < TSStreaming.MaxBoxes)
                {
                    p->Boxes[p->BoxCount++] = BitConverter.ToInt32(IPAddress.Parse(box.Trim()).GetAddressBytes(), 0);
                }
            }
            p->Firmware = Setting("TSSTREAMING_FIRMWARE", 141128);
            p->Signal = Setting("TSSTREAMING_SIGNAL", 27);
            p->HDCP = Setting("TSSTREAMING_HDCP", 0);
            p->InputSource = -1;
            p->Width = 640;
            p->Height = 480;
            return p;
        }

        private static int Setting(string name, int unset)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? unset : int.Parse(value);
        }

        /******************** Controller component ********************/
        public static int TSStreaming_init(TSStreaming* p, int handle)
        {
            return p->BoxCount == 0 ? -2 : 0;
        }

        public static int TSStreaming_AutoScan(TSStreaming* p, ref int count)
        {
            count = p->BoxCount;
            return 0;
        }

        public static int TSStreaming_GetServerList(TSStreaming* p, ref int ip, int index)
        {
            if (index < 0 || index >= p->BoxCount)
            {
                return 1;
            }
            ip = p->Boxes[index];
            return 0;
        }

        public static int TSStreaming_connectServer(TSStreaming* p, int ip)
        {
            for (int i = 0; i < p->BoxCount; i++)
            {
                if (p->Boxes[i] == ip)
                {
                    p->Connected = 1;
                    p->ConnectedIP = ip;
                    return 0;
                }
            }
            return 1;
        }

        public static int TSStreaming_disconnectServer(TSStreaming* p)
        {
            p->Connected = 0;
            return 0;
        }

        /// <summary>Year, month and day of the firmware as three character codes.</summary>
        public static string TSStreaming_getVersion(TSStreaming* p)
        {
            return new string(new char[] { (char)(p->Firmware / 10000), (char)(p->Firmware / 100 % 100), (char)(p->Firmware % 100) });
        }

        public static int TSStreaming_getClientNumber(TSStreaming* p, ref int client, ref int total)
        {
            client = p->Connected;
            total = p->Connected;
            return p->Connected == 1 ? 0 : 1;
        }

        private static int SignalOf(TSStreaming* p)
        {
            return p->InputSource == TSStreaming.HDMI ? p->Signal : TSStreaming.NoSignal;
        }

        public static int TSStreaming_setInputSource(TSStreaming* p, int source)
        {
            p->InputSource = source;
            return SignalOf(p);
        }

        public static int TSStreaming_getResolution(TSStreaming* p, ref int res)
        {
            if (p->Connected == 0)
            {
                return 1;
            }
            res = SignalOf(p);
            return 0;
        }

        public static int TSStreaming_getHDCP(TSStreaming* p, ref int flag)
        {
            flag = p->HDCP;
            return 0;
        }

        public static int TSStreaming_setBitrate(TSStreaming* p, int avg, int min, int max)
        {
            p->AvgBitrate = avg;
            p->MinBitrate = min;
            p->MaxBitrate = max;
            return 0;
        }

        public static int TSStreaming_setOutputSize(TSStreaming* p, int width, int height)
        {
            p->Width = width;
            p->Height = height;
            return 0;
        }

        public static int TSStreaming_setBroadcast(TSStreaming* p, int value) { p->Broadcast = value; return 0; }
        public static int TSStreaming_setBrightness(TSStreaming* p, int value) { p->Brightness = value; return 0; }
        public static int TSStreaming_setContrast(TSStreaming* p, int value) { p->Contrast = value; return 0; }
        public static int TSStreaming_setHue(TSStreaming* p, int value) { p->Hue = value; return 0; }
        public static int TSStreaming_setSaturation(TSStreaming* p, int value) { p->Saturation = value; return 0; }
        public static int TSStreaming_setAudioSource(TSStreaming* p, int value) { p->AudioSource = value; return 0; }
        public static int TSStreaming_setQuality(TSStreaming* p, int value) { p->Quality = value; return 0; }
        public static int TSStreaming_setFPS(TSStreaming* p, int value) { p->FPS = value; return 0; }
        public static int TSStreaming_setVolume(TSStreaming* p, int value) { p->Volume = value; return 0; }

        /// <summary>The box has LEDs 0 and 1.</summary>
        public static int TSStreaming_setFlashLED(TSStreaming* p, int led, int onOff)
        {
            if (led < 0 || led > 1)
            {
                return 1;
            }
            p->LED[led] = onOff;
            return 0;
        }

        /// <summary>2 means success for this call.</summary>
        public static int TSStreaming_setRecordStatus(TSStreaming* p, int onOff)
        {
            p->RecordStatus = onOff;
            return 2;
        }

        /******************** Live streaming (RTMP) ********************/
        /// <summary>Each call turns live streaming on or off in turn.</summary>
        public static int TSStreaming_setRTMP(TSStreaming* p)
        {
            p->Live = 1 - p->Live;
            return 0;
        }

        public static int TSStreaming_getRTMP(TSStreaming* p, ref int status)
        {
            if (p->Connected == 0)
            {
                return 1;
            }
            status = p->Live;
            return 0;
        }

        public static int TSStreaming_setRTMPURL(TSStreaming* p, string url)
        {
            Marshal.FreeHGlobal(p->RTMPURL);
            p->RTMPURL = Marshal.StringToHGlobalUni(url);
            return 0;
        }

        public static int TSStreaming_setRTMPID(TSStreaming* p, string id)
        {
            Marshal.FreeHGlobal(p->RTMPID);
            p->RTMPID = Marshal.StringToHGlobalUni(id);
            return 0;
        }

        public static int TSStreaming_setRTMPWebsite(TSStreaming* p, int value) { p->RTMPWebsite = value; return 0; }
        public static int TSStreaming_setRTMPQuality(TSStreaming* p, int value) { p->RTMPQuality = value; return 0; }

        /******************** Stand-alone (complete TS) server ********************/
        public static int TSStreaming_setSTDBitrate(TSStreaming* p, int avg, int min, int max)
        {
            p->STDAvgBitrate = avg;
            p->STDMinBitrate = min;
            p->STDMaxBitrate = max;
            return 0;
        }

        public static int TSStreaming_getSTDBitrate(TSStreaming* p, ref int avg, ref int min, ref int max)
        {
            avg = p->STDAvgBitrate;
            min = p->STDMinBitrate;
            max = p->STDMaxBitrate;
            return 0;
        }

        public static int TSStreaming_setSTDOutputSize(TSStreaming* p, int width, int height)
        {
            p->STDWidth = width;
            p->STDHeight = height;
            return 0;
        }

        public static int TSStreaming_getSTDOutputSize(TSStreaming* p, ref int width, ref int height)
        {
            width = p->STDWidth;
            height = p->STDHeight;
            return 0;
        }

        public static int TSStreaming_setSTDBrightness(TSStreaming* p, int value) { p->STDBrightness = value; return 0; }
        public static int TSStreaming_setSTDContrast(TSStreaming* p, int value) { p->STDContrast = value; return 0; }
        public static int TSStreaming_setSTDHue(TSStreaming* p, int value) { p->STDHue = value; return 0; }
        public static int TSStreaming_setSTDSaturation(TSStreaming* p, int value) { p->STDSaturation = value; return 0; }
        public static int TSStreaming_setSTDAudioSource(TSStreaming* p, int value) { p->STDAudioSource = value; return 0; }
        public static int TSStreaming_setSTDQuality(TSStreaming* p, int value) { p->STDQuality = value; return 0; }
        public static int TSStreaming_setSTDHDCPProtected(TSStreaming* p, int value) { p->STDHDCPProtected = value; return 0; }

        public static int TSStreaming_getSTDBrightness(TSStreaming* p, ref int value) { value = p->STDBrightness; return 0; }
        public static int TSStreaming_getSTDContrast(TSStreaming* p, ref int value) { value = p->STDContrast; return 0; }
        public static int TSStreaming_getSTDHue(TSStreaming* p, ref int value) { value = p->STDHue; return 0; }
        public static int TSStreaming_getSTDSaturation(TSStreaming* p, ref int value) { value = p->STDSaturation; return 0; }
        public static int TSStreaming_getSTDAudioSource(TSStreaming* p, ref int value) { value = p->STDAudioSource; return 0; }

        /******************** Display and streaming ********************/
        public static int TSStreaming_initGraph(TSStreaming* p, int handle)
        {
            p->Graph = 1;
            p->Playing = 0;
            return 0;
        }

        public static int TSStreaming_removeGraph(TSStreaming* p)
        {
            p->Graph = 0;
            p->Playing = 0;
            return 0;
        }

        public static int TSStreaming_refleshVideoWindow(TSStreaming* p)
        {
            return 0;
        }

        public static int TSStreaming_play(TSStreaming* p)
        {
            if (p->Graph == 0)
            {
                return 1;
            }
            p->Playing = 1;
            return 0;
        }

        public static int TSStreaming_pause(TSStreaming* p) { p->Playing = 0; return 0; }
        public static int TSStreaming_stop(TSStreaming* p) { p->Playing = 0; return 0; }

        /// <summary>
        /// Writes the current frame, a black one of the output size last set, as a 24-bit BMP.
        /// Only while playing.
        /// </summary>
        public static int TSStreaming_snapshot(TSStreaming* p, string file)
        {
            if (p->Playing == 0)
            {
                return 1;
            }
            int stride = (p->Width * 3 + 3) / 4 * 4;
            int pixels = stride * p->Height;
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                // BITMAPFILEHEADER, then BITMAPINFOHEADER, then the bottom-up rows.
                w.Write((byte)'B');
                w.Write((byte)'M');
                w.Write(54 + pixels);
                w.Write(0);
                w.Write(54);
                w.Write(40);
                w.Write(p->Width);
                w.Write(p->Height);
                w.Write((short)1);
                w.Write((short)24);
                w.Write(0);
                w.Write(pixels);
                w.Write(2835);
                w.Write(2835);
                w.Write(0);
                w.Write(0);
                w.Write(new byte[pixels]);
            }
            return 0;
        }

        public static int TSStreaming_startCapture(TSStreaming* p, string file)
        {
            TSStreaming_stopCapture(p);
            p->CaptureFile = GCHandle.ToIntPtr(GCHandle.Alloc(File.Create(file)));
            return 0;
        }

        public static int TSStreaming_stopCapture(TSStreaming* p)
        {
            if (p->CaptureFile == IntPtr.Zero)
            {
                return 1;
            }
            GCHandle handle = GCHandle.FromIntPtr(p->CaptureFile);
            ((FileStream)handle.Target).Dispose();
            handle.Free();
            p->CaptureFile = IntPtr.Zero;
            return 0;
        }
    }
}
