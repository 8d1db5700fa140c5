using System;
using UnityEngine;

/// <summary>
/// One row of the objectives list, filled in by ObjectivesMenu.AddObjective.
/// </summary>
[Serializable]
public class ObjectiveListItem : MonoBehaviour
{
	public SpriteText m_titleLabel;
	public SpriteText m_descriptionLabel;
	public SpriteText m_progressLabel;
	public UIButton m_completeIcon;
	public UIButton m_incompleteIcon;
	[HideInInspector] public bool m_isComplete;
	[HideInInspector] public bool m_progressLabelEnabled;
	[HideInInspector] public bool m_initialized;
}
