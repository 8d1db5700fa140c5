using System;
using UnityEngine;

/// <summary>
/// Plain stat record for a tower type, filled from the constructor arguments.
/// </summary>
[Serializable]
public class TowerStat
{
    public Transform towerObject;
    public string towerName;
    public UIButton m_towerIcon;
    public float m_resourceCost;
    public int ID;
    public float m_damage;
    public float m_range;
    public float m_cooldown;
    public float m_splashRadius;
    public float slow;
    public TowerAttackAltitude antiTargetType;

    /// <summary>
    /// Arguments map in order: a to splash radius and s to slow.
    /// </summary>
    public TowerStat(Transform obj, string n, UIButton icon, float c, int i, float dmg, float r, float cd, float a, float s, TowerAttackAltitude targetType)
    {
        towerObject = obj;
        towerName = n;
        m_towerIcon = icon;
        m_resourceCost = c;
        ID = i;
        m_damage = dmg;
        m_range = r;
        m_cooldown = cd;
        m_splashRadius = a;
        slow = s;
        antiTargetType = targetType;
    }
}
