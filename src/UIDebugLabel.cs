/*
 * Mirrors log messages to the Unity console and to a Text on the same object, keeping only the
 * newest few on screen. Every public method logs to the console first. LogOnUI then filters by
 * level and build type, appends the message to a rolling list and rebuilds the whole label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIDebugLabel : Singleton<UIDebugLabel>
{
    Text text;

    [SerializeField]
    private int capacity = 5;

    List<String> logList = new List<string>(5);

    private void Awake() {
        text = GetComponent<Text>();
    }

    public void LogWarning(String log) {
        Debug.LogWarning(log);
        LogOnUI(log, eDEBUG_LEVEL.DEBUG_ERROR);
    }

    public void LogError(String log) {
        Debug.LogError(log);
        LogOnUI(log, eDEBUG_LEVEL.DEBUG_ERROR);
    }

    public void Log(String log) {
        Debug.Log(log);
        LogOnUI(log, eDEBUG_LEVEL.DEBUG_ERROR);
    }

    public void Log(String log, eDEBUG_LEVEL type) {
        Debug.Log(log);
        LogOnUI(log, type);
    }

    private void LogOnUI(String log, eDEBUG_LEVEL type) {
        // In non-debug builds only levels below DEBUG_ERROR reach the screen; every public overload
        // but one passes DEBUG_ERROR.
        if (!Debug.isDebugBuild && type >= eDEBUG_LEVEL.DEBUG_ERROR) {
            return;
        }

        logList.Add(log);
        // Drops one oldest entry per add; e.g. with capacity 5, the sixth message removes the
        // first, leaving five lines.
        if (capacity < logList.Count) {
            logList.RemoveAt(0);
        }

        // The label is rebuilt from the list each time, one line per entry, so it always shows the
        // list in order.
        text.text = string.Empty;
        for (int i = 0; i < logList.Count; ++i) {
            text.text += logList[i] + "\n";
        }
    }
}
