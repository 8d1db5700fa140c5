/*
 * Adds a new BoxCollider to its own object on Awake and immediately disables it.
 */
using System;
using UnityEngine;

[Serializable]
public class DisableColliderOnStart : MonoBehaviour
{

    public virtual void Awake()
    {
        var collider_ = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
        collider_.enabled = false;
    }

}
