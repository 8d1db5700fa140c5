/*
 * Applies the four inspector orientation flags at start, then enables auto-rotation so the screen
 * turns only among the allowed orientations.
 */
using UnityEngine;
using System;

[Serializable]
public class AutoRotationSetup : MonoBehaviour
{
	public bool m_landscapeLeft = true;
	public bool m_landscapeRight = true;
	public bool m_portrait = false;
	public bool m_portraitUpsideDown = false;
	
	// Use this for initialization
	public virtual void Start()
	{
		Screen.autorotateToLandscapeLeft = m_landscapeLeft;
		Screen.autorotateToLandscapeRight = m_landscapeRight;
		Screen.autorotateToPortrait = m_portrait;
		Screen.autorotateToPortraitUpsideDown = m_portraitUpsideDown;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
}
