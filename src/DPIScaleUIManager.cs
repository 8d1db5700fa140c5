using System;
using UnityEngine;

[Serializable]
public class DPIScaleUIManager : MonoBehaviour
{
	// Use this for initialization
	public virtual void Start ()
	{
		UIManager uiManager = (UIManager)GetComponent(typeof(UIManager));
		// Dividing by the DPI scale changes the pixel drag threshold with screen density.
		uiManager.dragThreshold /= DisplayMetrics.DpiScale;
	}
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}
}
