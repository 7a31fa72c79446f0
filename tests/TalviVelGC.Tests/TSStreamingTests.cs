using System;
using System.IO;
using System.Net;
using TalviVel.GC;
using Xunit;

// The stand-in reads its settings from the environment, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalviVel.GC.Tests
{
    public class TSStreamingTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It clears the
        /// two settings that tests change, so values from one test do not carry into the next. The
        /// firmware and HDCP settings are not cleared here.
        /// </summary>
        public TSStreamingTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("TSSTREAMING_BOXES", null);
            Environment.SetEnvironmentVariable("TSSTREAMING_SIGNAL", null);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /* Scans and connects to the first box, as PanelForm.ScanDevice does */
        private static TSStreaming Connect()
        {
            TSStreaming box = new TSStreaming("Stream");
            int count = 0, ip = 0;
            box.AutoScan(ref count);
            box.GetServerList(ref ip, 0);
            // The assert makes any test that uses Connect fail here when no box accepts the
            // connection.
            Assert.Equal(0, box.connectServer(ip));
            return box;
        }

        [Fact]
        public void ScanFindsTheBoxesAndConnectsToOneOfThem()
        {
            Environment.SetEnvironmentVariable("TSSTREAMING_BOXES", "127.0.0.2,127.0.0.3");
            TSStreaming box = new TSStreaming("Stream");
            Assert.Equal(0, box.init(IntPtr.Zero));

            int count = 0, ip = 0;
            Assert.Equal(0, box.AutoScan(ref count));
            Assert.Equal(2, count);
            box.GetServerList(ref ip, 1);
            Assert.Equal("127.0.0.3", new IPAddress(BitConverter.GetBytes(ip)).ToString());
            // ip + 1 is neither of the two scanned addresses, whatever the byte order, so the
            // connection must fail.
            Assert.NotEqual(0, box.connectServer(ip + 1));
            Assert.Equal(0, box.connectServer(ip));

            int client = 0, total = 0;
            box.getClientNumber(ref client, ref total);
            Assert.Equal((1, 1), (client, total));
            // This holds only while TSSTREAMING_FIRMWARE is unset and the firmware is 141128:
            // 141128 / 10000 = 14, 141128 / 100 % 100 = 11, and 141128 % 100 = 28.
            Assert.Equal(new[] { 14, 11, 28 }, Array.ConvertAll(box.getVersion().ToCharArray(), c => (int)c));
        }

        [Fact]
        public void InitFindsNoDeviceWhenNoBoxAnswers()
        {
            // A lone space is skipped after trimming, so the box list is empty and init reports
            // -2.
            Environment.SetEnvironmentVariable("TSSTREAMING_BOXES", " ");
            Assert.Equal(-2, new TSStreaming("Stream").init(IntPtr.Zero));
        }

        [Fact]
        public void InputSourceGivesTheSignalOrNoSignal()
        {
            Environment.SetEnvironmentVariable("TSSTREAMING_SIGNAL", "11");
            TSStreaming box = Connect();
            int res = 0;
            box.getResolution(ref res);
            // No input source has been chosen yet, so the resolution is 22, the no-signal code.
            // Only source 3 reports the configured 11.
            Assert.Equal(22, res);

            Assert.Equal(11, box.setInputSource(3));
            Assert.Equal(0, box.getResolution(ref res));
            Assert.Equal(11, res);

            Assert.Equal(22, box.setInputSource(2));
            box.getResolution(ref res);
            Assert.Equal(22, res);
        }

        [Fact]
        public void SnapshotWhilePlayingWritesABitmap()
        {
            TSStreaming box = Connect();
            string file = Path.Combine(folder, "shot.bmp");
            box.setOutputSize(320, 240);
            box.initGraph(IntPtr.Zero);
            // The graph exists but is not playing, so the snapshot fails and no file is written.
            Assert.NotEqual(0, box.snapshot(file));
            Assert.False(File.Exists(file));

            Assert.Equal(0, box.play());
            Assert.Equal(0, box.snapshot(file));
            byte[] bmp = File.ReadAllBytes(file);
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(bmp, 0, 2));
            // In the BMP header, offset 2 holds the file size, and offsets 18 and 22 hold the
            // width and the height.
            Assert.Equal(bmp.Length, BitConverter.ToInt32(bmp, 2));
            Assert.Equal(320, BitConverter.ToInt32(bmp, 18));
            Assert.Equal(240, BitConverter.ToInt32(bmp, 22));
            // A row is 320 * 3 = 960 bytes, already a multiple of 4, so there is no padding: 54 +
            // 960 * 240 = 230454 bytes.
            Assert.Equal(54 + 320 * 3 * 240, bmp.Length);
        }

        [Fact]
        public void RecordingWritesItsFileAndStopClosesIt()
        {
            TSStreaming box = Connect();
            string file = Path.Combine(folder, "video.m2ts");
            Assert.Equal(0, box.startCapture(file));
            Assert.True(File.Exists(file));
            Assert.Equal(0, box.stopCapture());
            File.Delete(file);
            // The first stopCapture closed the recording, so a second call finds none open and
            // fails.
            Assert.NotEqual(0, box.stopCapture());
        }

        [Fact]
        public void LiveTurnsOnAndOffInTurn()
        {
            TSStreaming box = Connect();
            int status = 0;
            box.setRTMPURL("rtmp://localhost/live");
            box.setRTMPID("key");
            box.setRTMP();
            Assert.Equal(0, box.getRTMP(ref status));
            Assert.Equal(1, status);
            box.setRTMP();
            box.getRTMP(ref status);
            Assert.Equal(0, status);
        }

        [Fact]
        public void PollsFailWhileNotConnected()
        {
            TSStreaming box = Connect();
            box.disconnectServer();
            int value = 0;
            // After disconnecting, both polls must report a positive error code rather than a
            // value.
            Assert.True(box.getRTMP(ref value) > 0);
            Assert.True(box.getResolution(ref value) > 0);
        }
    }

    public class MessageCallbackerTests
    {
        [Fact]
        public void HandsMessagesToItsDelegateUntilDisposed()
        {
            int received = 0;
            MessageCallbacker callbacker = new MessageCallbacker(cmd => received = cmd);
            callbacker.mpWrapper.pMCDelegate(7);
            Assert.Equal(7, received);

            callbacker.Dispose();
            callbacker.mpWrapper.pMCDelegate(9);
            // received stays 7 after Dispose, so the 9 never reached the handler.
            Assert.Equal(7, received);
        }
    }
}
