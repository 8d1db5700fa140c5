/*
 * Holds the message text and the yes and no buttons; the class has no logic of its own.
 */
using System;
using UnityEngine;

[System.Serializable]
public class YesNoBox : MonoBehaviour {
	public SpriteText m_message;
	public UIButton m_yesButton;
	public UIButton m_noButton;
	public YesNoBox() {
	}
	public virtual void Main() {
	}
}
