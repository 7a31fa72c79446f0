// Drives TalviVel.GC.TSStreaming from its start, the way ShareView does: init, scan, connect,
// preview, snapshot, recording and live streaming. The snapshot and the recording go into the
// folder given as the first argument.
using System;
using System.IO;
using System.Net;
using TalviVel.GC;

// The first argument names the output folder, or else the current directory is used;
// CreateDirectory does nothing when the folder already exists.
string folder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
Directory.CreateDirectory(folder);

TSStreaming box = new TSStreaming("Stream");
Console.WriteLine("init: " + box.init(IntPtr.Zero));

int count = 0;
int ip = 0;
box.AutoScan(ref count);
Console.WriteLine("boxes found: " + count);
for (int i = 0; i < count; i++)
{
    box.GetServerList(ref ip, i);
    // The address is carried as an int, and BitConverter.GetBytes turns it back into the four
    // bytes that IPAddress expects.
    Console.WriteLine("HS602 #" + (i + 1) + " : " + new IPAddress(BitConverter.GetBytes(ip)));
}
if (count == 0)
{
    // Exit code 1 means no box was found, so nothing below runs without a box to connect to.
    return 1;
}

box.GetServerList(ref ip, 0);
Console.WriteLine("connect to HS602 #1: " + box.connectServer(ip));
char[] version = box.getVersion().ToCharArray();
// Each character of the version string is treated as a number and printed as two digits joined by
// dots; for example, codes 14, 11 and 28 print as "14.11.28".
Console.WriteLine("firmware: " + string.Join(".", Array.ConvertAll(version, c => ((int)c).ToString("00"))));
int client = 0, total = 0;
box.getClientNumber(ref client, ref total);
Console.WriteLine("clients: " + client + "/" + total);

Console.WriteLine("input source HDMI, signal: " + box.setInputSource(3));
int resolution = 0;
box.getResolution(ref resolution);
Console.WriteLine("resolution: " + resolution);

box.setOutputSize(640, 480);
box.initGraph(IntPtr.Zero);
Console.WriteLine("play: " + box.play());
string photo = Path.Combine(folder, "snapshot.bmp");
Console.WriteLine("snapshot: " + box.snapshot(photo) + " " + photo);
string video = Path.Combine(folder, "record.m2ts");
Console.WriteLine("start recording: " + box.startCapture(video) + " " + video);
Console.WriteLine("stop recording: " + box.stopCapture());
box.stop();
box.removeGraph();

int live = 0;
// setRTMP is called twice, with getRTMP read after each call, so live is printed once for each
// state.
box.setRTMPURL("rtmp://localhost/live");
box.setRTMPID("stream-key");
box.setRTMP();
box.getRTMP(ref live);
Console.WriteLine("live: " + live);
box.setRTMP();
box.getRTMP(ref live);
Console.WriteLine("live: " + live);

Console.WriteLine("disconnect: " + box.disconnectServer());
// Exit code 0 after the disconnect.
return 0;
