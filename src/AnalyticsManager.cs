/*
 * Keeps one AnalyticsManager alive across scene loads that opens a FlurryAndroid session with
 * m_androidApiKey when created. It ends the session when the app pauses and starts it again on
 * resume. The static wrappers first call CheckInitialization, which only logs a warning when no
 * manager exists, and then forward to FlurryAndroid anyway, so calls are not blocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour 
{
    #region Public Variables

    public Transform m_iosFlurryManager;
    public string m_androidApiKey = "";
    public string m_iphoneApiKey = "";
    public string m_ipadApiKey = "";

    #endregion

    #region Private Variables

    private static AnalyticsManager s_singletonInstance;

    #endregion

    #region Public Accessors.

    public static AnalyticsManager GetInstance()
    {
        return s_singletonInstance;
    }

    #endregion
    
    #region Public Methods
    
    public void Awake()
    {
        // Later copies deactivate and destroy themselves so only the first manager owns the
        // session.
        if(null != s_singletonInstance)
        {
            gameObject.active = false;
            Destroy(gameObject);
        }
        else
        {
            s_singletonInstance = this;
            DontDestroyOnLoad(this);

            InitializeAnalyticsManager();
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // Only the singleton touches the session, so a copy being destroyed cannot end or restart
        // it.
        if(this != AnalyticsManager.s_singletonInstance) return;
        
        if(pause)
        {
            FlurryAndroid.onEndSession();
        }
        else
        {
            FlurryAndroid.onStartSession(m_androidApiKey);
        }
    }

    #endregion

    #region Private Methods

    public void InitializeAnalyticsManager()
    {
        // Turns off FlurryAndroid's own logging before the first session starts.
        FlurryAndroid.setLogEnabled(false);
        FlurryAndroid.onStartSession(m_androidApiKey);
    }

    public static void CheckInitialization()
    {
        if(null == s_singletonInstance)
        {
            // Only a log message; the caller still goes on to call FlurryAndroid.
            Debug.Log("WARNING: Attempted to call the Flurry API without an active AnalyticsManager in the scene!");
        }
    }
    
    #endregion
    
    #region Flurry API Functions
    
    public static void logEvent(string eventName, bool isTimed)
    {
        CheckInitialization();
        // isTimed marks the event as timed, to be closed later by endTimedEvent with the same
        // name.
        FlurryAndroid.logEvent(eventName, isTimed);
    }
    
    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        CheckInitialization();
        FlurryAndroid.logEvent(eventName, parameters, isTimed);
    }
    
    public static void endTimedEvent(string eventName)
    {
        CheckInitialization();
        FlurryAndroid.endTimedEvent(eventName);
    }
    
    public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        CheckInitialization();
    }
    
    public static void setAge(int age)
    {
        CheckInitialization();
        FlurryAndroid.setAge(age);
    }
    
    public static void setGender(string gender)
    {
        CheckInitialization();
    }
    
    public static void setSessionReportsOnCloseEnabled(bool enabled)
    {
        CheckInitialization();
    }
    
    public static void setSessionReportsOnPauseEnabled(bool enabled)
    {
        CheckInitialization();
    }
    
    #endregion
}
