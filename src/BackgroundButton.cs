/*
 * Handles a tap on the HUD background: it runs and clears a pending tutorial callback stored on
 * the button, otherwise it deselects the tower and leaves build mode.
 */
using UnityEngine;
using System;

[Serializable]
public class BackgroundButton : MonoBehaviour
{
	public HUD m_hud;
	
	private UIButton m_thisButton;
	
	public virtual void Awake()
	{
		m_thisButton = GetComponent(typeof(UIButton)) as UIButton;
	}
	
	public virtual void ClearMenus()
	{
		if(null != m_thisButton.data)
		{
			(m_thisButton.data as TutorialCallback)();
			m_thisButton.data = null;
		}
		else
		{
			m_hud.m_gameControlCom.SetSelectedTower(null);
			m_hud.SetBuildMode(false);
		}
	}
}
