using System;
using UnityEngine;

[Serializable]
public class DPIScaleUIManager : MonoBehaviour
{
	// Use this for initialization
	public virtual void Start ()
	{
		UIManager uiManager = (UIManager)GetComponent(typeof(UIManager));
		// Multiplying by the DPI scale keeps the drag threshold the same physical distance on any
		// screen density.
		uiManager.dragThreshold *= DisplayMetrics.DpiScale;
	}
	
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}
}
