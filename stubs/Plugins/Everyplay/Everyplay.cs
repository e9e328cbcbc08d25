// Stand-in for the Everyplay recording plug-in: recording is supported; starting and stopping raise
// their events; metadata and the sharing modal are printed. Nothing is captured.
using System;

public static class Everyplay
{
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();

    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;

    static bool recording;

    internal static void Reset()
    {
        recording = false;
        RecordingStarted = null;
        RecordingStopped = null;
    }

    public static bool IsRecording() => recording;

    public static bool IsRecordingSupported() => true;

    public static void StartRecording()
    {
        recording = true;
        Console.WriteLine("recorder: recording started");
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        recording = false;
        Console.WriteLine("recorder: recording stopped");
        RecordingStopped?.Invoke();
    }

    public static void SetMetadata(string key, object val) => Console.WriteLine("recorder: metadata " + key + " = " + val);

    public static void ShowSharingModal() => Console.WriteLine("recorder: sharing modal shown");
}
