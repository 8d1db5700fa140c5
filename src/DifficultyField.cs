/*
 * Binds a UI text field to one stored difficulty setting, chosen by m_valueToAdjust. Awake caches
 * the field and the PersistentData instance, Start shows the stored value and registers the commit
 * handler, and committed text is parsed and written back.
 */
using System;
using UnityEngine;

[Serializable]
public class DifficultyField : MonoBehaviour
{
	public DifficultyValues m_valueToAdjust;

	private UITextField m_textField;
	private PersistentData m_persistentData;
	
	// Use this for initialization
	public virtual void Awake()
	{
		m_textField = (UITextField)GetComponent(typeof(UITextField));
		m_persistentData = PersistentData.GetInstance();
	}
	
	public virtual void Start()
	{
		// Registered before the text is filled in, so later commits write through to
		// PersistentData.
		m_textField.SetCommitDelegate(CommitDelegate);
		
		switch (m_valueToAdjust)
		{
			case DifficultyValues.WaveOffset:
				m_textField.Text = m_persistentData.GetWaveScalingOffset().ToString();
				break;
			case DifficultyValues.WaveScaling:
				m_textField.Text = m_persistentData.GetDifficultyLevel().ToString();
				break;
			case DifficultyValues.PlayerLife:
				m_textField.Text = m_persistentData.GetPlayerStartingLife().ToString();
				break;				
		}
	}

	/// <summary>
	/// Text that fails to parse leaves the stored value unchanged. WaveScaling is read as a float,
	/// while the other two settings are read as ints, so "1.5" is rejected for them.
	/// </summary>
	public virtual void CommitDelegate( IKeyFocusable field )
	{
		int intValue = 0;
		float floatValue = 0;
		
		switch (m_valueToAdjust)
		{
			case DifficultyValues.WaveOffset:
				if (int.TryParse(field.Content, out intValue))
					m_persistentData.SetWaveScalingOffset(intValue);
				break;
			case DifficultyValues.WaveScaling:
				if (float.TryParse(field.Content, out floatValue))
					m_persistentData.SetDifficultyLevel(floatValue);
				break;
			case DifficultyValues.PlayerLife:
				if (int.TryParse(field.Content, out intValue))
					m_persistentData.SetPlayerStartingLife(intValue);
				break;				
		}
	}
		
	// Main function for UnityScript conversion, do not use directly!
	public virtual void Main()
	{
	}	
}
