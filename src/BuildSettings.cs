using UnityEngine;
using System;

[Serializable]
public class BuildSettings : MonoBehaviour
{
	// Build settings for the Android distribution channel
    [System.NonSerialized]
    public static AndroidDistributionChannel ANDROID_DISTRIBUTION_CHANNEL = AndroidDistributionChannel.GooglePlay;
}
