/*
 * On Start, initialises OneSignal push notifications, turns off in-app alerts and tags the device
 * with a numeric app version.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
    private void Start()
    {
        OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
        OneSignal.EnableInAppAlertNotification(false);

        OneSignal.SendTag("version", GetVersionNumber().ToString());
    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        if (additionalData != null)
        {
            if (additionalData.ContainsKey(string.Empty))
            {
            }
        }
    }

    public static int GetVersionNumber()
    {
        var parts = new Version(Application.version);


        // Packs major, minor and build into one number: "1.2.3" gives 10203. System.Version
        // reports a missing build part as -1, so "1.2" gives 10199.
        return parts.Major * 10000 + parts.Minor * 100 + parts.Build;
    }
}
