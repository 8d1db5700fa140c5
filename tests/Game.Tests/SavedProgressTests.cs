/*
 * Checks that PersistentData survives a restart. Values written through one instance are read back
 * by a new instance, built from the save files after Save.NextRun drops the cached one. It also
 * checks that the files hold no plain values and fail to read under another password, and that
 * level ids and list indices convert both ways.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

public class SavedProgressTests
{
    /// <summary>
    /// Host.Reset runs before each test, since xUnit builds a new instance of the class for every
    /// test.
    /// </summary>
    public SavedProgressTests() { Host.Reset(); }

    [Fact]
    public void ProgressIsWrittenEncryptedAndReadBackByTheNextRun()
    {
        string dir = Save.Fresh();
        PersistentData data = PersistentData.GetInstance();
        Assert.Equal(20, data.GetPlayerStartingLife());
        data.SetTechPoints(4321);
        data.SetHighScore(3, 2, 98765);
        data.SetObjectiveCompletion(ObjectiveId.NO_RESALE, true);
        data.SetObjectiveProgress(ObjectiveId.TACTICAL_ADEPT, 0.4f);
        data.SetTowerTechLevel((int)TowerType.Mortar, 1, 2);

        Save.NextRun();
        PersistentData next = PersistentData.GetInstance();
        // NotSame shows that the reads below come from the files, not from the old object.
        Assert.NotSame(data, next);
        Assert.Equal(4321, next.GetTechPoints());
        Assert.Equal(98765, next.GetHighScore(3, 2));
        Assert.True(next.GetObjectiveCompletion(ObjectiveId.NO_RESALE));
        Assert.False(next.GetObjectiveCompletion(ObjectiveId.UNTOUCHABLE));
        Assert.Equal(0.4f, next.GetObjectiveProgress(ObjectiveId.TACTICAL_ADEPT), 3);
        Assert.Equal(2, next.GetTowerTechLevel((int)TowerType.Mortar, 1));

        // The tech point total must not appear as plain text in any save file.
        foreach (string file in Directory.GetFiles(dir))
            Assert.DoesNotContain("4321", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(file)));
        string password = EasySave.encryptionPassword;
        // encryptionPassword is static, so the finally block restores it for every later test.
        // Reading with the changed password must throw.
        EasySave.encryptionPassword = password + "x";
        try { Assert.ThrowsAny<CryptographicException>(() => DataStorage.ReadIntArrayFile("generalDataInts.fcx")); }
        finally { EasySave.encryptionPassword = password; }
    }

    [Fact]
    public void LevelIdsAndListIndicesMapOneToOne()
    {
        var seen = new System.Collections.Generic.HashSet<int>();
        for (int id = 0; id < PersistentData.GetNumLevels(); id++)
        {
            int index = PersistentData.LevelIdToLevelListIndex(id);
            Assert.InRange(index, 0, PersistentData.GetNumLevels() - 1);
            // HashSet.Add returns false on a repeat, so two ids sharing one list index fail here.
            Assert.True(seen.Add(index));
            Assert.Equal(id, PersistentData.LevelListIndexToLevelId(index));
        }
        // The id 12 and the index -1 both answer -1.
        Assert.Equal(-1, PersistentData.LevelIdToLevelListIndex(12));
        Assert.Equal(-1, PersistentData.LevelListIndexToLevelId(-1));
    }
}
