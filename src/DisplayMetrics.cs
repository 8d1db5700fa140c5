using UnityEngine;

/// <summary>
/// Screen density and size class, from the dpi the device reports. Android's baseline density is
/// 160 dpi, so DpiScale is 1 there, 1.5 at 240 dpi and 2 at 320 dpi; a screen that reports no dpi
/// counts as baseline. A screen of 7 inches or more across its diagonal counts as a tablet.
/// </summary>
public static class DisplayMetrics
{
	public static float DpiScale
	{
		get { return Screen.dpi > 0 ? Screen.dpi / 160.0f : 1.0f; }
	}

	public static bool IsTablet
	{
		get
		{
			float dpi = Screen.dpi > 0 ? Screen.dpi : 160.0f;
			return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi >= 7.0f;
		}
	}
}
