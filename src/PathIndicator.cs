/*
 * Tints a path marker's child mesh by blocked state and adjusts its alpha.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PathIndicator : MonoBehaviour 
{
	public Color m_pathUnblockedColor;
	public Color m_pathBlockedColor;
		
	public MeshRenderer m_childRenderer;
	
	public virtual void SetState(bool isBlocked, bool isOverlay)
	{
		m_childRenderer.material.color = isBlocked ? m_pathBlockedColor : m_pathUnblockedColor;
		
		// 4000 is Unity's Overlay render queue. A false flag leaves the queue as it was.
		if(isOverlay)
			m_childRenderer.material.renderQueue = 4000;
	}
	
	public virtual void SetOpacity(float opacity)
	{
		// Replaces only alpha. A later SetState overwrites the whole color, alpha included.
		Color color = m_childRenderer.material.color;
		color.a = opacity;
		m_childRenderer.material.color = color;
	}
}
