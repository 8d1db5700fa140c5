/*
 * Tallies damage per tower type and upgrade level in one static array of 28 slots, with slot 27
 * reserved for flame damage over time. Initialize allocates and zeroes the array and must run
 * before RegisterDamage or Report, which both index into it. Report wraps each tower's three level
 * slots in a DamageReportNode and logs the nodes from highest to lowest total by repeatedly
 * pulling out the largest with RemoveHighestDamageNode.
 */
using System;

/// <summary>
/// One report row: the three per-level damage totals for one tower type plus any damage over time
/// credited to it.
/// </summary>
[Serializable]
public class DamageReportNode
{
    public string m_towerName;
    public float m_totalDamage;
    public float[] m_levelDamage;
    public TowerType m_towerType;
    public DamageOverTimeEffectType m_dotType;
    public float m_dotDamage;

    /// <summary>
    /// The total adds all three levels and the damage over time, so 100, 50 and 0 with a dotDamage
    /// of 20 give 170.
    /// </summary>
    public DamageReportNode(string towerName, float level1Damage, float level2Damage, float level3Damage, TowerType towerType, DamageOverTimeEffectType dotType, float dotDamage)
    {
        m_towerName = towerName;
        m_totalDamage = level1Damage + level2Damage + level3Damage + dotDamage;
        m_levelDamage = new float[3];
        m_levelDamage[0] = level1Damage;
        m_levelDamage[1] = level2Damage;
        m_levelDamage[2] = level3Damage;
        m_towerType = towerType;
        m_dotType = dotType;
        m_dotDamage = dotDamage;
    }

}

[Serializable]
public class GameStats : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    private static float[] s_damageTotals;
    /// <summary>
    /// Nine tower types times three levels fill slots 0 to 26, and slot 27 holds flame damage over
    /// time.
    /// </summary>
    [NonSerialized]
    private static int NUMBER_OF_DAMAGE_SOURCES = 28;

    /// <summary>
    /// Calling this again resets every total to zero.
    /// </summary>
    public static void Initialize()
    {
        s_damageTotals = new float[NUMBER_OF_DAMAGE_SOURCES];
        for (int i = 0; i < NUMBER_OF_DAMAGE_SOURCES; i++)
        {
            s_damageTotals[i] = 0;
        }
    }

    public static void Report()
    {
        UnityScript.Lang.Array reportNodes = new UnityScript.Lang.Array();
        // Each row reads slots 3n to 3n+2, where n is the int tower type that callers pass to
        // RegisterDamage, so the name and slot order here must match those values.
        reportNodes.Push(new DamageReportNode("Comm Tower", s_damageTotals[0], s_damageTotals[1], s_damageTotals[2], TowerType.Comm, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Disruption Tower", s_damageTotals[3], s_damageTotals[4], s_damageTotals[5], TowerType.Disruption, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Flame Tower", s_damageTotals[6], s_damageTotals[7], s_damageTotals[8], TowerType.Flame, DamageOverTimeEffectType.FlameTower, s_damageTotals[27]));
        reportNodes.Push(new DamageReportNode("Gun Tower", s_damageTotals[9], s_damageTotals[10], s_damageTotals[11], TowerType.Gun, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Holding Tower", s_damageTotals[12], s_damageTotals[13], s_damageTotals[14], TowerType.Holding, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Mortar Tower", s_damageTotals[15], s_damageTotals[16], s_damageTotals[17], TowerType.Mortar, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Reaping Tower", s_damageTotals[18], s_damageTotals[19], s_damageTotals[20], TowerType.Reaping, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Rocket Tower", s_damageTotals[21], s_damageTotals[22], s_damageTotals[23], TowerType.Rocket, DamageOverTimeEffectType.None, 0));
        reportNodes.Push(new DamageReportNode("Skywatch Tower", s_damageTotals[24], s_damageTotals[25], s_damageTotals[26], TowerType.Skywatch, DamageOverTimeEffectType.None, 0));
        DamageReportNode node = null;
        // The count is read once because each removal shrinks the array, so the loop logs every
        // node exactly once, ranked from #0.
        int nodeCount = reportNodes.length;
        for (int i = 0; i < nodeCount; i++)
        {
            node = RemoveHighestDamageNode(reportNodes);
            UnityEngine.Debug.Log("#" + i + ": " + node.m_towerName + ".  Total: " + node.m_totalDamage
                + " | Level1: " + node.m_levelDamage[0]
                + " | Level2: " + node.m_levelDamage[1]
                + " | Level3: " + node.m_levelDamage[2]
                + " | DoT: " + node.m_dotDamage);
        }
    }

    public static DamageReportNode RemoveHighestDamageNode(UnityScript.Lang.Array reportNodes)
    {
        // Starting from 0 with a strict comparison keeps the earliest node on ties and falls back
        // to index 0 when every remaining total is 0.
        float highest = 0;
        int highestIndex = 0;
        DamageReportNode node = null;

        for (int i = 0; i < reportNodes.length; i++)
        {
            node = (DamageReportNode)reportNodes[i];
            if (node.m_totalDamage > highest)
            {
                highest = node.m_totalDamage;
                highestIndex = i;
            }
        }
        DamageReportNode highestReport = (DamageReportNode)reportNodes[highestIndex];
        // Removing the chosen node lets repeated calls work as a selection sort.
        reportNodes.RemoveAt(highestIndex);
        return highestReport;
    }

    /// <summary>
    /// Direct damage that carries no damage over time.
    /// </summary>
    public static void RegisterDamage(int towerType, int towerLevel, float damageAmount) => RegisterDamage(towerType, towerLevel, DamageOverTimeEffectType.None, damageAmount);

    public static void RegisterDamage(int towerType, int towerLevel, DamageOverTimeEffectType dotType, float damageAmount)
    {
        int index;
        
        // Levels are 1-based, so towerType 2 at level 3 gives 2*3+3-1 = 8; an index outside 0 to
        // 27 throws IndexOutOfRangeException.
        index = (towerType * 3) + towerLevel - 1;
        // Flame damage over time always goes to slot 27, whatever towerType and level are passed.
        if (dotType == DamageOverTimeEffectType.FlameTower) index = 27;
        s_damageTotals[index] = s_damageTotals[index] + damageAmount;
    }
}
