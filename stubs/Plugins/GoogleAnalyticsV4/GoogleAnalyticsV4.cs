// Stand-in for the GoogleAnalyticsV4 plug-in: sessions, screens and events are printed, not sent.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() => Console.WriteLine("analytics: session started");

    public void StopSession() => Console.WriteLine("analytics: session stopped");

    public void LogScreen(string title) => Console.WriteLine("analytics: screen " + title);

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Console.WriteLine("analytics: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " = " + value);
}
