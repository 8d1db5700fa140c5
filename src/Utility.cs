/*
 * Provides a static helper that merges the bounds of every collider under a game object into one
 * axis-aligned box.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Utility : MonoBehaviour {
	public Utility() {
	}
	public static Bounds GetBounds(GameObject obj) {
		var bounds = ((Collider)obj.GetComponentInChildren(typeof(Collider))).bounds;
		var colliders = obj.GetComponentsInChildren<Collider>();
		foreach (Collider childCollider in colliders) {
			bounds.Encapsulate(childCollider.bounds);
		}
		return bounds;
	}
	public virtual void Main() {
	}
}
