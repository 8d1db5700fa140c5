/*
 * Serializable record pairing a display name and an icon object with an OtherStoreItemId.
 */
using System;
using UnityEngine;

[Serializable]
public class OtherStoreItemPreview
{
	public string m_name;
	public GameObject m_icon;
	public OtherStoreItemId m_id;
}
