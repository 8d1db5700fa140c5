// Stands in for the Prime31 Flurry analytics plugin for Android (FlurryAndroid): nothing is sent; the
// session and the logged events are recorded so that they can be read back.
using System.Collections.Generic;

public static class FlurryAndroid
{
    public static readonly List<string> loggedEvents = new List<string>();
    public static readonly List<Dictionary<string, string>> loggedParameters = new List<Dictionary<string, string>>();
    public static readonly List<string> endedTimedEvents = new List<string>();
    public static bool sessionActive { get; private set; }
    public static string apiKey { get; private set; }
    public static bool logEnabled { get; private set; }
    public static int age { get; private set; }

    static FlurryAndroid()
    {
        UnityEngine.Host.ResetHooks += () => { loggedEvents.Clear(); loggedParameters.Clear(); endedTimedEvents.Clear(); sessionActive = false; apiKey = null; };
    }

    public static void onStartSession(string key) { apiKey = key; sessionActive = true; }
    public static void onEndSession() { sessionActive = false; }
    public static void setLogEnabled(bool enable) { logEnabled = enable; }
    public static void setAge(int value) { age = value; }
    public static void logEvent(string eventName, bool isTimed) { logEvent(eventName, null, isTimed); }
    /// <summary>
    /// isTimed is ignored in this stub, so no timer starts and the event is only recorded; in
    /// Flurry a timed event runs until endTimedEvent ends it.
    /// </summary>
    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        loggedEvents.Add(eventName);
        loggedParameters.Add(null == parameters ? null : new Dictionary<string, string>(parameters));
    }
    public static void endTimedEvent(string eventName) { endedTimedEvents.Add(eventName); }
}
