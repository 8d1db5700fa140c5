using System;

/// <summary>
/// One objective as the objectives menu lists it: its id, title and description.
/// </summary>
[Serializable]
public class Objective
{
	public int m_id;
	public string m_title;
	public string m_description;

	public Objective(int id, string title, string description)
	{
		m_id = id;
		m_title = title;
		m_description = description;
	}
}
