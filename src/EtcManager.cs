using System;
using UnityEngine;

[Serializable]
public class EtcManager : MonoBehaviour
{
	// Creates the Etcetera plugin manager and keeps it across scenes

	public Transform m_androidEtcManager;
	public Transform m_iosEtcManager;

	[NonSerialized]
	private static EtcManager s_singletonInstance;
	
	/// <summary>
	/// Returns null until the first instance has run Awake.
	/// </summary>
	public static EtcManager GetInstance()
	{
		return s_singletonInstance;
	}

	// Use this for initialization
	public virtual void Awake()
	{
		// If we are the first instance, we do the initialization stuff and announce that we are the singleton instance
		if (null == s_singletonInstance)
		{
			s_singletonInstance = this;
			DontDestroyOnLoad(this);
		
			InitializeEtcManager();
		}
		// We were not the first instance, destroy ourselves
		else
		{
			gameObject.active = false;
			Destroy(gameObject);
		}
	}
	
	public virtual void InitializeEtcManager()
	{	
		// The Android manager is always the one instantiated, on every platform.
		Transform etcManager = (Transform)Instantiate(m_androidEtcManager,Vector3.zero,Quaternion.identity);
		etcManager.parent = transform;
	}

	
	/// <summary>
	/// Only prompts on Google Play builds; the iOS URL is not used.
	/// </summary>
	public static void AskForReview( int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string androidAppPackageName, string iosAppStoreUrl )
	{
		if (BuildSettings.ANDROID_DISTRIBUTION_CHANNEL == AndroidDistributionChannel.GooglePlay)
			EtceteraAndroid.askForReview( launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message, androidAppPackageName );
	}


	//
	//     Asks for a review right away.
	//
	public static void RateAppNow( string title, string message, string androidAppPackageName, string iosAppStoreUrl )
	{
		if (BuildSettings.ANDROID_DISTRIBUTION_CHANNEL == AndroidDistributionChannel.GooglePlay)
			EtceteraAndroid.askForReviewNow( title, message, androidAppPackageName );
	}

	public static void ShowAlert( string title, string message, string buttonText )
	{
		EtceteraAndroid.showAlert( title, message, buttonText );
	}
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}	
}
