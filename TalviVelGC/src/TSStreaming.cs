using System;
using TalviVel.GC.StreamingType;

namespace TalviVel.GC
{
    /// <summary>
    /// Thin managed wrapper over a native TSStreaming object. Every public call checks the native
    /// pointer first and returns -1 when it is null, so -1 also means "no native object" for every
    /// method, not only for init.
    /// </summary>
    public unsafe class TSStreaming
    {
        /// <summary>
        /// Raw native pointer, allocated by the constructor through Module1. Nothing in this class
        /// frees it; while it is null every method returns -1 without touching the device.
        /// </summary>
        private TalviVel.TSStreaming* mpTSStreaming;
        /// <summary>
        /// Holds the callback wrapper so its delegate stays reachable by the garbage collector
        /// while native code may still call it.
        /// </summary>
        private MessageCallbacker mpMessageCallbacker;

        /* Creates the native streaming object */
        public TSStreaming(string pName)
        {
            this.mpTSStreaming = Module1.TSStreaming_create(pName);
        }

        /******************** Controller component ********************/
        /* return value ==> -1: TSStreaming object create fail
                            -2: Can not find any devices
                             0: Success
                             1: Setting is fail
         */
        public int init(IntPtr handle)
        {
            // The null check is written through IntPtr here, while other methods compare with
            // null. Both forms test the same pointer.
            if (IntPtr.Zero != (IntPtr)this.mpTSStreaming)
            {
                // The window handle is cast to a 32-bit int before it reaches native code. A
                // handle value above int range would not survive that cast in a 64-bit process.
                int nHandle = (int)handle.ToPointer();
    		    return Module1.TSStreaming_init(this.mpTSStreaming, nHandle);
            }
            // Returned when the native object is missing. It matches the documented "TSStreaming
            // object create fail" code.
            return -1;
        }

        /* Server's IP address:
         * For example, server ip: 172.16.1.53
         * Note: 255 ==> 0Xff then 172 ==> 0Xac
         * pIPaddress = 0Xff   0Xac   0X1    0X35
         *            = 255    172    1      53
         */
        public int connectServer(int pIPaddress)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_connectServer(this.mpTSStreaming, pIPaddress);
            }

            return -1;
        }

        /* Scan the network for servers; pCount gets how many were found */
        public int AutoScan(ref int pCount)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_AutoScan(this.mpTSStreaming, ref pCount);
            }

            return -1;
        }

        /* pIPaddress gets the pIndex-th server found by AutoScan, in the form connectServer takes */
        public int GetServerList(ref int pIPaddress, int pIndex)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_GetServerList(this.mpTSStreaming, ref pIPaddress, pIndex);
            }

            return -1;
        }

        /* disconnect from server */
        public int disconnectServer()
        {
            if (null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_disconnectServer(this.mpTSStreaming);
            }

            return -1;
        }

        /* Firmware date of the connected server: three chars whose codes are year, month and day */
        public string getVersion()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getVersion(this.mpTSStreaming);
            }

            return "-1";
        }

        /* pClient: this client's number, pTotal: clients connected to the server */
        public int getClientNumber(ref int pClient, ref int pTotal)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getClientNumber(this.mpTSStreaming, ref pClient, ref pTotal);
            }

            return -1;
        }

        /* pRes gets the input's resolution code (22: no signal) */
        public int getResolution(ref int pRes)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getResolution(this.mpTSStreaming, ref pRes);
            }

            return -1;
        }

        /* pFlag: 1 when the input is HDCP-protected */
        public int getHDCP(ref int pFlag)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getHDCP(this.mpTSStreaming, ref pFlag);
            }

            return -1;
        }

        /* Select Capture Device
         * 0:
         * Composite Input for WX/MC/MP VBOX
         * Component Input for WX-S HD/MC-P/53SF/53SF-P VBOX
         * HDMI Input for 51SF VBOX
         *
         * 1:
         * S-Video Input for WX/MC/MP VBOX
         * Component Input for WX-M HD/110SF VBOX
         *
         * 3:
         * Component Input for WX-S HDT VBOX
         * HDMI Input for MC-P HDT VBOX
         *
         * 5:
         * AV Input for 81SF/MX HD VBOX
         *
         * 6:
         * AV2 Input for 81SF VBOX
         * SDI Input for MC-P VBOX
         *
         * 7:
         * DVI Input for 51SF/81SF VBOX
         *
         * 100: Test MSA stream
         * 150: TS_DoubleCapture_Combine_PiP_MSA
         * 200: MPEG2_CAPTURE_HW
         */
        public int setInputSource(int pInputSource)
        {
            // The input code depends on the device model, and the same number selects different
            // inputs on different boxes. This wrapper does no range or model check.
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setInputSource(this.mpTSStreaming, pInputSource);
            }

            return -1;
        }

        /* Bitrate kbps (range: 384 ~ 10240) */
        public int setBitrate(int pAvg, int pMin, int pMax)
        {
            // The values are passed in kbps without any check. Keeping avg between min and max,
            // and all three within 384 to 10240, is left to the caller.
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setBitrate(this.mpTSStreaming, pAvg, pMin, pMax);
            }

            return -1;
        }

        /* Width : 720, 640, 320
         * Height: 480, 576, 352, 288, 240
         * 720 x 480
         * 720 x 576
         * 640 x 480
         * 320 x 240
         * 320 x 288
         */
        public int setOutputSize(int pWidth, int pHeight)
        {
            if(null != this.mpTSStreaming)
            {
                // Only the listed width and height pairs are documented. Other pairs reach native
                // code unchanged.
                return Module1.TSStreaming_setOutputSize(this.mpTSStreaming, pWidth, pHeight);
            }

            return -1;
        }

        /* 0: complete TS, 1: IPTV TS */
        public int setBroadcast(int pIsBroadcast)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setBroadcast(this.mpTSStreaming, pIsBroadcast);
            }

            return -1;
        }

        /* Video Capture Interface:
         * Color Controller :
         *    Brightness     (range: 0 ~ 100, default:50)
         *    Contrast       (range: 0 ~ 100, default:50)
         *    Hue            (range: 0 ~ 100, default:50)
         *    Saturation     (range: 0 ~ 100, default:50)
         *
         * Audio DSP Interface control:
         *    pAudioSource -  1: AUDIO_INPUT_MICROPHONE,
         *    pAudioSource -  2: AUDIO_INPUT_FMRADIO,
         *    pAudioSource -  3: AUDIO_INPUT_LINEIN,
         *    pAudioSource -  4: AUDIO_INPUT_TUNER_TV,
         *    pAudioSource - 11: AUDIO_INPUT_COMPONENT,
         *    pAudioSource - 13: AUDIO_INPUT_HDMI,
         *    pAudioSource - 14: AUDIO_INPUT_COMPOSITE_SVIDEO_DVI,
         * 
         */
        public int setBrightness(int pBrightness)
        {
            if(null != this.mpTSStreaming)
            {
                // The value is not clamped here. Keeping it within 0 to 100 is the caller's job.
                return Module1.TSStreaming_setBrightness(this.mpTSStreaming, pBrightness);
            }

            return -1;
        }

        /* range: 0 ~ 100 */
        public int setContrast(int pContrast)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setContrast(this.mpTSStreaming, pContrast);
            }

            return -1;
        }

        /* range: 0 ~ 100 */
        public int setHue(int pHue)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setHue(this.mpTSStreaming, pHue);
            }

            return -1;
        }

        /* range: 0 ~ 100 */
        public int setSaturation(int pSaturation)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSaturation(this.mpTSStreaming, pSaturation);
            }

            return -1;
        }

        /*
         *  1: AUDIO_INPUT_MICROPHONE
         *  2: AUDIO_INPUT_FMRADIO
         *  3: AUDIO_INPUT_LINEIN
         *  4: AUDIO_INPUT_TUNER_TV
         * 11: AUDIO_INPUT_COMPONENT
         * 13: AUDIO_INPUT_HDMI
         * 14: AUDIO_INPUT_COMPOSITE_SVIDEO_DVI
         *
         */
        public int setAudioSource(int pAudioSource)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setAudioSource(this.mpTSStreaming, pAudioSource);
            }

            return -1;
        }

        /* LED number: 0, 1 */
        public int setFlashLED(int pLED, int pOnOff)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setFlashLED(this.mpTSStreaming, pLED, pOnOff);
            }

            return -1;
        }

        /*
         * pOnOff[input]: 
         *    The value of 1 starts the recording function, and the value of 0 stops it.
         * Return Value
         *    0:Stop recording fail.
         *    1:Start recording fail.
         *    2:Start/Stop recording successfully.
         *
         *    If the function succeeds, 
         *    the return callback function will be able to handle the following parameters:
         *    EwmGrab_MSG_RECORDING_STOP    – When the recording stops.
         *    EwmGrab_MSG_RECORD_QUOTA_ERROR–  When the hard disk is full.
         *    EwmGrab_MSG_WRITE_FILE_ERROR  – When the write file functions have errors.
         *    When the value of pOnoff is 1, start recording.
         */
        public int setRecordStatus(int pOnOff)
        {
            if(null != this.mpTSStreaming)
            {
                // This method has its own return codes, where 2 means success. Callers should not
                // treat 0 as success here, unlike init.
                return Module1.TSStreaming_setRecordStatus(this.mpTSStreaming, pOnOff);
            }

            return -1;
        }

        /* quality level: 1 ~ 5, default:3 */
        public int setQuality(int pQualityLevel)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setQuality(this.mpTSStreaming, pQualityLevel);
            }

            return -1;
        }

        /* fps: 10, 30, 60 */
        public int setFPS(int pFPS)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setFPS(this.mpTSStreaming, pFPS);
            }

            return -1;
        }

        public int setRTMP()
        {
            if(null != this.mpTSStreaming)
            {
                // Takes no parameters. Website and quality for RTMP are set through the separate
                // setRTMPWebsite and setRTMPQuality calls.
                return Module1.TSStreaming_setRTMP(this.mpTSStreaming);
            }

            return -1;
        }

        /* pStatus: 1 while live streaming runs */
        public int getRTMP(ref int pStatus)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getRTMP(this.mpTSStreaming, ref pStatus);
            }

            return -1;
        }

        public int setRTMPURL(string pURL)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setRTMPURL(this.mpTSStreaming, pURL);
            }

            return -1;
        }

        /* stream key */
        public int setRTMPID(string pID)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setRTMPID(this.mpTSStreaming, pID);
            }

            return -1;
        }

        /* website:
         * 0: TW
         * 1: USA
         */
        public int setRTMPWebsite(int pWebsite)
        {
            if (null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setRTMPWebsite(this.mpTSStreaming, pWebsite);
            }

            return -1;
        }

        /* quality level: 1 ~ 5, default:3 */
        public int setRTMPQuality(int pQualityLevel)
        {
            if (null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setRTMPQuality(this.mpTSStreaming, pQualityLevel);
            }

            return -1;
        }

        /* Bitrate kbps (range: 384 ~ 10240) */
        public int setSTDBitrate(int pAvg, int pMin, int pMax)
        {
            // The STD setters mirror the plain setters, but they target the separate complete-TS
            // server path.
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDBitrate(this.mpTSStreaming, pAvg, pMin, pMax);
            }

            return -1;
        }

        /* Width : 720, 640, 320
         * Height: 480, 576, 352, 288, 240
         * 720 x 480
         * 720 x 576
         * 640 x 480
         * 320 x 240
         * 320 x 288
         */
        public int setSTDOutputSize(int pWidth, int pHeight)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDOutputSize(this.mpTSStreaming, pWidth, pHeight);
            }

            return -1;
        }

        /* Video Capture Interface:
         * Color Controller :
         *    Brightness     (range: 0 ~ 100, default:50)
         *    Contrast       (range: 0 ~ 100, default:50)
         *    Hue            (range: 0 ~ 100, default:50)
         *    Saturation     (range: 0 ~ 100, default:50)
         *
         * Audio DSP Interface control:
         *    pAudioSource -  1: AUDIO_INPUT_MICROPHONE,
         *    pAudioSource -  2: AUDIO_INPUT_FMRADIO,
         *    pAudioSource -  3: AUDIO_INPUT_LINEIN,
         *    pAudioSource -  4: AUDIO_INPUT_TUNER_TV,
         *    pAudioSource - 11: AUDIO_INPUT_COMPONENT,
         *    pAudioSource - 13: AUDIO_INPUT_HDMI,
         *    pAudioSource - 14: AUDIO_INPUT_COMPOSITE_SVIDEO_DVI,
         * 
         */
        public int setSTDBrightness(int pBrightness)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDBrightness(this.mpTSStreaming, pBrightness);
            }

            return -1;
        }

        /* range: 0 ~ 100 */
        public int setSTDContrast(int pContrast)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDContrast(this.mpTSStreaming, pContrast);
            }

            return -1;
        }

        /* range: 0 ~ 100 */
        public int setSTDHue(int pHue)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDHue(this.mpTSStreaming, pHue);
            }

            return -1;
        }

        /* range: 0 ~ 100 */
        public int setSTDSaturation(int pSaturation)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDSaturation(this.mpTSStreaming, pSaturation);
            }

            return -1;
        }

        /*
         *  1: AUDIO_INPUT_MICROPHONE
         *  2: AUDIO_INPUT_FMRADIO
         *  3: AUDIO_INPUT_LINEIN
         *  4: AUDIO_INPUT_TUNER_TV
         * 11: AUDIO_INPUT_COMPONENT
         * 13: AUDIO_INPUT_HDMI
         * 14: AUDIO_INPUT_COMPOSITE_SVIDEO_DVI
         *
         */
        public int setSTDAudioSource(int pAudioSource)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDAudioSource(this.mpTSStreaming, pAudioSource);
            }

            return -1;
        }

        /* quality level: 1 ~ 5, default:3 */
        public int setSTDQuality(int pQualityLevel)
        {
            if (null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDQuality(this.mpTSStreaming, pQualityLevel);
            }

            return -1;
        }

        /* The getSTD calls give back the separate complete TS server's settings */
        public int getSTDBitrate(ref int pAvg, ref int pMin, ref int pMax)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDBitrate(this.mpTSStreaming, ref pAvg, ref pMin, ref pMax);
            }

            return -1;
        }

        public int getSTDOutputSize(ref int pWidth, ref int pHeight)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDOutputSize(this.mpTSStreaming, ref pWidth, ref pHeight);
            }

            return -1;
        }

        public int getSTDBrightness(ref int pBrightness)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDBrightness(this.mpTSStreaming, ref pBrightness);
            }

            return -1;
        }

        public int getSTDContrast(ref int pContrast)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDContrast(this.mpTSStreaming, ref pContrast);
            }

            return -1;
        }

        public int getSTDHue(ref int pHue)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDHue(this.mpTSStreaming, ref pHue);
            }

            return -1;
        }

        public int getSTDSaturation(ref int pSaturation)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDSaturation(this.mpTSStreaming, ref pSaturation);
            }

            return -1;
        }

        public int getSTDAudioSource(ref int pAudioSource)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_getSTDAudioSource(this.mpTSStreaming, ref pAudioSource);
            }

            return -1;
        }

        // separate complete TS server's HDCP flag.
        public int setSTDHDCPProtected(int pIsProtected)
        {
            // The check here reads the field without "this." but it tests the same pointer as the
            // other methods.
            if (null != mpTSStreaming)
            {
                return Module1.TSStreaming_setSTDHDCPProtected(this.mpTSStreaming, pIsProtected);
            }
            return -1;
        }
        /******************** Display component ********************/
        /* reset curent stream window and create a new graph */
        public int initGraph(IntPtr handle)
        {
            if (IntPtr.Zero != (IntPtr)this.mpTSStreaming)
            {
                // Same 32-bit handle cast as in init.
                int nHandle = (int)handle.ToPointer();
    		    return Module1.TSStreaming_initGraph(this.mpTSStreaming, nHandle);
            }
            return -1;
        }

        /* remove current graph */
        public int removeGraph()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_removeGraph(this.mpTSStreaming);
            }

            return -1;
        }

        /* Display video picture */
        public int refleshVideoWindow()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_refleshVideoWindow(this.mpTSStreaming);
            }

            return -1;
        }

        /******************** Streamming component ********************/
        /* Play streaming */
        public int play()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_play(this.mpTSStreaming);
            }

            return -1;
        }

        /* Pause streaming */
        public int pause()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_pause(this.mpTSStreaming);
            }

            return -1;
        }

        /* Stop streaming */
        public int stop()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_stop(this.mpTSStreaming);
            }

            return -1;
        }

        /* Save the current picture as a BMP file */
        public int snapshot(string pFile)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_snapshot(this.mpTSStreaming, pFile);
            }

            return -1;
        }

        /* Record the stream into pFile until stopCapture */
        public int startCapture(string pFile)
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_startCapture(this.mpTSStreaming, pFile);
            }

            return -1;
        }

        /* Stop current streaming*/
        public int stopCapture()
        {
            if(null != this.mpTSStreaming)
            {
                return Module1.TSStreaming_stopCapture(this.mpTSStreaming);
            }

            return -1;
        }

        /* Audio Volume (pVolume: 0 ~ 32767) */
        public int setVolume(int pVolume)
        {
            if(null != this.mpTSStreaming)
            {
                // The volume is not clamped. Documented values run from 0 to 32767.
                return Module1.TSStreaming_setVolume(this.mpTSStreaming, pVolume);
            }

            return -1;
        }
   
        /// <summary>
        /// This only suppresses finalization. It does not release the native object or the callback
        /// wrapper.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }
    }
}
