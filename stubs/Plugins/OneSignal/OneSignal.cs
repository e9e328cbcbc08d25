// Stand-in for the OneSignal push plug-in: the calls are printed; no notification arrives.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    /// <summary>
    /// The notification delegate is ignored, so it is never called.
    /// </summary>
    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate) =>
        Console.WriteLine("push: init app " + appId + ", project " + googleProjectNumber);

    public static void EnableInAppAlertNotification(bool enable) =>
        Console.WriteLine("push: in-app alerts " + (enable ? "on" : "off"));

    public static void SendTag(string tagName, string tagValue) => Console.WriteLine("push: tag " + tagName + " = " + tagValue);
}
