/*
 * Checks single game pieces outside a full level: the damage report's ranking and printed lines,
 * the reaping circle's colour fade, the expanding ring's cycle, a follow camera with no setup
 * call, and the one-instance rule for the score manager. Each test starts from a reset host,
 * builds its objects by hand and moves time forward with Host.Run, so every result depends on the
 * simulated seconds passed.
 */
using UnityEngine;
using Xunit;

public class EffectsTests
{
    public EffectsTests() { Host.Reset(); }

    [Fact]
    public void DamageReportRanksTowersByTotalIncludingBurnDamage()
    {
        GameStats.Initialize();
        GameStats.RegisterDamage((int)TowerType.Gun, 2, 50);
        GameStats.RegisterDamage((int)TowerType.Flame, 1, 30);
        // This call adds burn damage under the flame damage-over-time type, and the report totals
        // it with the 30 direct damage: 30 + 40 = 70, which ranks the flame tower above the gun
        // tower's 50.
        GameStats.RegisterDamage((int)TowerType.Flame, 1, DamageOverTimeEffectType.FlameTower, 40);
        var nodes = new UnityScript.Lang.Array();
        nodes.Push(new DamageReportNode("Gun Tower", 0, 50, 0, TowerType.Gun, DamageOverTimeEffectType.None, 0));
        nodes.Push(new DamageReportNode("Flame Tower", 30, 0, 0, TowerType.Flame, DamageOverTimeEffectType.FlameTower, 40));
        nodes.Push(new DamageReportNode("Comm Tower", 0, 0, 0, TowerType.Comm, DamageOverTimeEffectType.None, 0));
        Assert.Equal("Flame Tower", GameStats.RemoveHighestDamageNode(nodes).m_towerName);
        // Each call takes the highest-total node out of the array, so after two calls only the
        // zero-damage comm tower is left.
        Assert.Equal("Gun Tower", GameStats.RemoveHighestDamageNode(nodes).m_towerName);
        Assert.Equal(1, nodes.length);

        string[] lines = Level.Output(GameStats.Report).Split('\n');
        Assert.StartsWith("#0: Flame Tower.  Total: 70", lines[0]);
        // The gun tower's 50 shows under Level2, matching the 2 passed as its second argument to
        // RegisterDamage.
        Assert.StartsWith("#1: Gun Tower.  Total: 50 | Level1: 0 | Level2: 50", lines[1]);
    }

    [Fact]
    public void ReapingCircleFadesToTheNextColourAsKillsReachEachThird()
    {
        var go = new GameObject("circle");
        go.AddComponent<MeshRenderer>();
        var circle = go.AddComponent<ReapingCircle>();
        circle.m_color1 = Color.red; circle.m_color2 = Color.green; circle.m_color3 = Color.white;
        // A range of 0 to 9 kills makes each third three kills, so 3 kills lead to the second
        // colour and 6 to the third.
        circle.Initialize(0, 9, false);
        Assert.Equal(Color.red, go.renderer.material.GetColor("_EmisColor"));
        for (int i = 0; i < 3; i++) circle.AddKill();
        Host.Run(1);
        Color midway = go.renderer.material.GetColor("_EmisColor");
        // One second in, the green channel is between 0.2 and 0.8, so the colour fades rather than
        // jumps; by 2.5 seconds it is pure green.
        Assert.True(midway.g > 0.2f && midway.g < 0.8f);
        Host.Run(1.5f);
        Assert.Equal(Color.green, go.renderer.material.GetColor("_EmisColor"));
        Assert.Equal(Color.white, circle.GetColorFromKillCount(6));
    }

    [Fact]
    public void ExpandingRingGrowsThenRestartsAfterItsDelay()
    {
        var go = new GameObject("ring");
        var effect = go.AddComponent<ExpandAndRotate>();
        effect.m_transformToRotate = go.transform;
        go.transform.localScale = new Vector3(0, 0, 1);
        effect.m_expansionRate = 1; effect.m_cycleDelay = 2;
        effect.Awake();
        Host.Run(0.5f);
        Assert.InRange(go.transform.localScale.x, 0.4f, 0.6f);
        // At 1.1 seconds the ring is back at zero, it is still zero at 2.6 seconds during the
        // 2-second delay, and by 3.6 seconds it is growing again.
        Host.Run(0.6f);
        Assert.Equal(0, go.transform.localScale.x);
        Host.Run(1.5f);
        Assert.Equal(0, go.transform.localScale.x);
        Host.Run(1);
        Assert.True(go.transform.localScale.x > 0);
    }

    [Fact]
    public void ACameraGivenItsTargetInTheSceneFollowsItWithoutInitialize()
    {
        var target = new GameObject("target").transform;
        target.position = new Vector3(20, 0, 20);
        var holder = new GameObject("holder");
        var camera = new GameObject("camera");
        camera.transform.parent = holder.transform;
        // Only the target is set and Initialize is never called; the holder, not the camera
        // itself, must end up within 12 units of the target at (20, 0, 20).
        camera.AddComponent<SmoothFollow>().m_target = target;
        Host.Run(5);
        Assert.Empty(Host.Errors);
        Assert.True(Vector3.Distance(holder.transform.position, target.position) < 12);
    }

    [Fact]
    public void OnlyOneScoreManagerSurvivesSceneLoads()
    {
        ScoreManager built = null;
        Host.RegisterScene(0, () => built = new GameObject("scores").AddComponent<ScoreManager>());
        Host.LoadScene(0);
        ScoreManager first = ScoreManager.GetInstance();
        Assert.Same(built, first);
        Host.LoadScene(0);
        Host.Run(0.1f);
        Assert.Same(first, ScoreManager.GetInstance());
        Assert.True(first);
        // The scene factory builds a new manager on each load; the second one is a different
        // object and compares equal to null, while the first is kept as the instance.
        Assert.False(built == first || built);
    }
}
