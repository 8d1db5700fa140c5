/*
 * Holds one tower type's cost, identity, icon and combat values, and is a plain serializable class
 * rather than a component.
 */
using System;
using UnityEngine;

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
    /// Each argument is copied into the matching field; id goes into ID and targetType into
    /// antiTargetType.
    /// </summary>
    public TowerStat(Transform towerObject, string towerName, UIButton towerIcon, float resourceCost, int id, float damage, float range, float cooldown, float splashRadius, float slow, TowerAttackAltitude targetType)
    {
        this.towerObject = towerObject;
        this.towerName = towerName;
        m_towerIcon = towerIcon;
        m_resourceCost = resourceCost;
        ID = id;
        m_damage = damage;
        m_range = range;
        m_cooldown = cooldown;
        m_splashRadius = splashRadius;
        this.slow = slow;
        antiTargetType = targetType;
    }
}
