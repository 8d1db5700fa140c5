using System;

/// <summary>
/// One map in the level list: the name the menus show, the scene that plays it and the button
/// that picks it.
/// </summary>
[Serializable]
public class LevelListItem
{
	public string m_name;
	public int m_sceneIndex;
	public UIButton m_button;
}
