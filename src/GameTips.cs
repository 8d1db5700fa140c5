/*
 * Keeps a fixed static list of gameplay hint strings and returns one of them at random. Everything
 * here is static, so callers can get a tip without a component instance.
 */
using System;

[Serializable]
public class GameTips : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Being static and NonSerialized, the list exists only in code and is not saved with scene
    /// data. Entries can be added or removed freely because GetRandomTip reads Length.
    /// </summary>
    [NonSerialized]
    private static string[] GAME_TIPS = new string[] { "Invaders with \"Blue\" in their names are resistant to slowing effects and Reaping Towers.", "Invaders with \"Red\" in their names are resistant to Flame Towers and Mortar Towers.", "Invaders with \"Green\" in their names are resistant to Gun Towers and Rocket Towers.", "You can earn extra Tech Points by defeating every invader in a Research Wave.", "Research Waves only grant bonus Tech Points if every invader in the wave is defeated.", "Tech Points can be spent in the Tech Store to give your towers new abilities.", "You can buy more charges for the Big Freeze ability in the Tech Store.", "Place your towers wisely. A long path to the exit gives you more time to defeat invaders.", "You can buy new commander abilities in the Tech Store.", "Reaping Towers power up as they defeat invaders.", "Holding Towers are a great way to slow down bosses.", "Mortar Towers deal damage to any invader caught in their splash radius.", "Flame Towers set invaders on fire, dealing damage long after the invader was hit.", "Skywatch Towers are a cheap and effective way to defeat flying invaders.", "Rocket Towers fire slowly, but they have exceptional range.", "Comm Towers give you bonus cash when invaders are defeated near them.", "Gun Towers are great for shaping paths and doing general-purpose ground damage.", "Disruption Towers are essential for success. Slowing the enemy gives you more time to do damage!", "Bunch invaders together with slowing towers, and then devastate them with a Mortar Tower.", "Follow us on Twitter: @TortaTiaSW", "The invasion caught everyone by surprise. Earth needed to buy time to come up with a plan...", "The conflict lasted four days, each more devastating than the day before.", "You can use a life boost from the Tech Store to start a game with extra life.", "When playing Endless Waves, invaders will keep coming until your life total reaches zero.", "Endless Waves mode is unlocked after you survive all four days of the invasion.", "Game scores can be boosted by many factors, including difficulty, life remaining, and unspent cash.", "You earn extra score points by defeating every invader in a wave.", "Watch for active portals! A portal will light up shortly before ground invaders come through it.", "On the second day, some invaders are able to resist damage and effects from various tower types.", "On the third day, many invaders are able to resist damage and effects from various tower types.", "On the fourth day, certain Titans are able to resist damage and effects from various tower types.", "The Commander Abilities bar has room for 3 abilities, including the Big Freeze and 2 of your choosing.", "Having trouble with a map? Remember, you can permanently improve your towers in the Tech Store!" };

    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so passing Length gives an index from
    /// 0 to Length-1. With the 33 entries above, that is 0 to 32. An empty list would throw on
    /// indexing.
    /// </summary>
    public static string GetRandomTip() => GAME_TIPS[UnityEngine.Random.Range(0, GAME_TIPS.Length)];
}
