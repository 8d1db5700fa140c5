/*
 * Keeps one persistent instance and offers static helpers for tweeting through an Android share
 * chooser and for opening URLs. Awake sets up the single instance, and later copies destroy
 * themselves. SendTweet builds a plain-text send intent, asks the package manager which activities
 * can handle it, and then either shows an alert or starts a chooser.
 */
using UnityEngine;
using System;

[Serializable]
public class SocialManager : MonoBehaviour
{
	public Transform m_iosTwitterManager;

	/// <summary>
	/// Set by the first Awake to run. It stays null until then, so GetInstance returns null before
	/// that point.
	/// </summary>
	private static SocialManager s_singletonInstance;

	public SocialManager() { }

	public static SocialManager GetInstance()
	{
		return s_singletonInstance;
	}

	/// <summary>
	/// A second copy is deactivated and destroyed before it can overwrite the stored instance. The
	/// early return also keeps it from running InitializeSocialManager.
	/// </summary>
	public virtual void Awake()
	{
		if (null != s_singletonInstance)
		{
			gameObject.active = false;
			Destroy(gameObject);
			return;
		}

		s_singletonInstance = this;
		// Keeps this manager alive across scene loads, so the stored instance stays valid.
		DontDestroyOnLoad(this);

		InitializeSocialManager();
	}

	public virtual void InitializeSocialManager()
	{
	}

	/// <summary>
	/// Returns true with no checks, so the guard in SendTweet never stops a send.
	/// </summary>
	public static bool IsTweetingSupported()
	{
		return true;
	}

	public static bool SendTweet(string message)
	{
		if (!IsTweetingSupported()) return false;

		//// Form Twitter Intent for sending a tweet with some text.

		var intentClass = new AndroidJavaClass("android.content.Intent");
		// The intent is created with the ACTION_SEND constant read from the Java class, so the
		// action string is not hard-coded here.
		var intentRoot = new AndroidJavaObject("android.content.Intent",
			intentClass.GetStatic<string>("ACTION_SEND"));
		intentRoot.Call<AndroidJavaObject>("setType", "text/plain");

		intentRoot.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

		//// Let's see if we can launch it using a chooser.

		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		// The flag 0 asks for all matching activities. Their count decides whether any client can
		// take the text.
		var queryIntentActivities = packageManager.Call<AndroidJavaObject>("queryIntentActivities", intentRoot, 0);
		int sizeOfPossibleActivities = queryIntentActivities.Call<int>("size");

		// If the only handler is labeled "facebook", the count is treated as 0. Example: a label
		// of " Facebook " becomes "facebook" after ToLower and Trim, so the alert is shown and
		// false is returned.
		if (sizeOfPossibleActivities == 1)
		{
			var resolveInfo = queryIntentActivities.Call<AndroidJavaObject>("get", 0);
			var activityInfo = resolveInfo.Get<AndroidJavaObject>("activityInfo");
			var applicationInfo = activityInfo.Get<AndroidJavaObject>("applicationInfo");
			var applicationLabel = applicationInfo.Call<AndroidJavaObject>("loadLabel", packageManager);
			string label = applicationLabel.Call<string>("toString");
			label = label.ToLower().Trim();

			if (label.Equals("facebook"))
				sizeOfPossibleActivities = 0;
		}

		// The user sees this alert for both zero handlers and the lone-Facebook case.
		if (sizeOfPossibleActivities < 1)
		{
			EtcManager.ShowAlert("Unable to Tweet",
				"Please install a Twitter client in order to send tweets!", "Ok");
			return false;
		}

		// The chooser lets the user pick among the matched handlers.
		var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentRoot, "Choose Twitter client:");
		currentActivity.Call("startActivity", chooser);

		return true; //// <-- May return inaccurate feedback!
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
