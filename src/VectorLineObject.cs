/*
 * On start, builds a two-point line along the local y axis from m_lineStart to m_lineEnd. It uses
 * the set color, material and width, and registers the line with VectorManager against this game
 * object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VectorLineObject : MonoBehaviour {
	public string m_lineName;
	public Material m_lineMaterial;
	public float m_lineStart;
	public float m_lineEnd;
	public float m_lineWidth;
	public Color m_lineColor;
	public VectorLineObject() {
		m_lineName = "LineObject";
	}
	public virtual void Start() {
		var vectorPoints = new Vector3[]{new Vector3(0, m_lineStart, 0), new Vector3(0, m_lineEnd, 0)};
		var line = new VectorLine(m_lineName, vectorPoints, m_lineColor, m_lineMaterial, m_lineWidth);
		VectorManager.ObjectSetup(gameObject, line, Visibility.Dynamic, Brightness.None);
	}
	public virtual void Main() {
	}
}
