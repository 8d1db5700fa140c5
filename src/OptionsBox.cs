/*
 * Holds references to the music and sound toggle buttons and has no behavior of its own.
 */
using UnityEngine;
using System;

[System.Serializable]
public class OptionsBox : MonoBehaviour 
{
	public UIStateToggleBtn m_musicToggleButton;
	public UIStateToggleBtn m_soundToggleButton;
}
