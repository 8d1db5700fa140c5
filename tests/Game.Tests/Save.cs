using System;
using System.IO;
using System.Reflection;

/// <summary>Points the save folder at a new empty directory and drops the cached PersistentData, as a fresh install would.</summary>
static class Save
{
    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        NextRun();
        return dir;
    }

    /// <summary>Forgets what the running game holds in memory, so the next access reads the files again.</summary>
    public static void NextRun()
    {
        typeof(PersistentData).GetField("s_persistentDataInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }
}
