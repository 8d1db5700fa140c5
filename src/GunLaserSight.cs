/*
 * Stretches this object between an origin and a target. Each frame it is moved to the midpoint
 * along its local z and scaled on local x to the distance between them. ShowLaserSight sets both
 * ends and activates the object, and HideLaserSight clears them and deactivates it.
 */
using System;
using UnityEngine;

[Serializable]
public class GunLaserSight : UnityEngine.MonoBehaviour
{
    private UnityEngine.Transform m_transform;
    private UnityEngine.Transform m_target;
    private UnityEngine.Transform m_origin;

    public virtual void ShowLaserSight(UnityEngine.Transform origin, UnityEngine.Transform target)
    {
        // The transform is cached only here. Before the first Show, the null checks in
        // UpdateLaserPosition keep it from being used.
        m_transform = gameObject.transform;
        m_origin = origin;
        m_target = target;
        UpdateLaserPosition();
        gameObject.active = true;
    }

    public virtual void HideLaserSight()
    {
        if (!gameObject.active) return;
        m_origin = null;
        m_target = null;
        gameObject.active = false;
    }

    public virtual void UpdateLaserPosition()
    {
        if (null == m_target || null == m_origin) return;
        // A distance of 8 sets local z to 4 and local x scale to 8, while the other position and
        // scale components are kept.
        float distance = UnityEngine.Vector3.Distance(m_target.position, m_origin.position);
        float middle = distance / 2f;
        m_transform.localPosition = new UnityEngine.Vector3(m_transform.localPosition.x, m_transform.localPosition.y, middle);
        m_transform.localScale = new UnityEngine.Vector3(distance, m_transform.localScale.y, m_transform.localScale.z);
    }

    public virtual void Update() => UpdateLaserPosition();
}
