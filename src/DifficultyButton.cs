/*
 * Holds the button, label text and symbol for one difficulty entry.
 */
using System;

[Serializable]
public class DifficultyButton
{
	public UIButton m_button;
	public SpriteText m_text;
	public UIButton m_symbol;
}
