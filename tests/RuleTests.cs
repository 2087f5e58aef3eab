/*
 * Checks the game's thresholds and branches with traced numbers: extra lives, difficulty steps,
 * the powerup table, volley sizes, wave timing, enemy health, the high-score file and the input
 * validators. Each test starts from a fresh scene, as in the other tests, and WaveStarts and
 * DamageToKill turn spawner moves and shot hits into times and damage totals.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the game rests on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void ExtraLivesComeOncePerAwardAtOneFiveTenAndTwentyMillion()
    {
        Play();
        var lives = new List<int>();
        // Totals run 999999, 1000000, 21000000, 21000001, 21000002 and 21000003. The jump past 5,
        // 10 and 20 million gives just one life, and each later call gives one more until all four
        // awards are spent, so lives read 3, 4, 5, 6, 7, 7.
        foreach (int points in new[] { 999_999, 1, 20_000_000, 1, 1, 1 })
        {
            controller.AddPoints(points);
            lives.Add(Get<int>(controller, "lives"));
        }
        Assert.Equal(new[] { 3, 4, 5, 6, 7, 7 }, lives);
    }

    [Fact]
    public void DifficultyStepsOnceAtOneTwoAndThreeHundredKills()
    {
        Play();
        var steps = new List<int>();
        // Difficulty is 2 at the start and 3 after the 20th kill, then steps only at the 100th,
        // 200th and 300th kill.
        for (int kill = 1; kill <= 320; kill++)
        {
            controller.AddKill(new Vector3(20, 3, 0));
            if (new[] { 99, 100, 199, 200, 299, 300, 320 }.Contains(kill))
            {
                steps.Add(controller.spawnDifficulty);
            }
        }
        Assert.Equal(new[] { 3, 4, 4, 5, 5, 6, 6 }, steps);
        // One powerup per 20 kills: 320 / 20 = 16.
        Assert.Equal(16, Count("Tag_Powerup"));
    }

    [Fact]
    public void AfterTheFirstDropPowerupsFollowTheTable()
    {
        Play();
        // Rolls sit on the table's edges: the first drop is an L even on 99, then 0 and 24 give M,
        // 25 and 64 give L, 65 and 89 give P, and 90 and 99 give B.
        foreach (int roll in new[] { 99, 0, 89, 24, 64, 90, 25, 65, 99 })
        {
            // Setting kills to 19 makes the next kill the 20th, which drops a powerup.
            ArenaScene.Set(controller, ("kills", 19));
            // A seed whose first roll of 0 to 99 is the one wanted.
            UnityEngine.Random.InitState(Enumerable.Range(0, 100000).First(seed => new System.Random(seed).Next(0, 100) == roll));
            controller.AddKill(new Vector3(20, 3, 0));
        }
        // Index 7 is the letter right after Powerup in each clone's name.
        string drops = string.Concat(GameObject.FindGameObjectsWithTag("Tag_Powerup").Select(p => p.name[7]));
        Assert.Equal("LMPMLBLPB", drops);
    }

    [Fact]
    public void VolleysGrowWithWeaponPower()
    {
        Play();
        Quiet();
        Input.mousePosition = new Vector3(1700, 540, 0);
        var sizes = new List<int>();
        for (int power = 0; power <= 3; power++)
        {
            // Each power fires one frame's volley, counted after 0.2 s; 1.5 s more lets those
            // bullets leave before the next power.
            controller.weaponPower = power;
            Input.SetMouseButton(true);
            Host.Frame();
            Input.SetMouseButton(false);
            Host.Run(0.2f);
            sizes.Add(Count("Tag_Player_Bullet"));
            Host.Run(1.5f);
        }
        Assert.Equal(new[] { 2, 4, 7, 13 }, sizes);
    }

    [Fact]
    public void TheWaveLoopKeepsAwayFromThePlayerEndsAtABombWaitsAndStopsWithThePlay()
    {
        var spawner = GameObject.Find("SpawnController").GetComponent<Script_SpawnController>();
        ArenaScene.Set(spawner, ("enemyArray", Enumerable.Repeat(scene.prefabs["Enemy5"], 6).ToArray()));
        Play();
        // Two hundred repositions in a row, each checked to stay more than 12 units from the
        // player.
        for (int i = 0; i < 200; i++)
        {
            spawner.ChangeSpawnDifficulty();
            Assert.True((spawner.transform.position - Ship.transform.position).magnitude > 12);
        }
        // At difficulty 2, two waves start within 13 s, 6 s apart; at 4, two start within 9 s, 4 s
        // apart.
        List<float> starts = WaveStarts(spawner.transform, 13);
        Assert.Equal(2, starts.Count);
        Assert.InRange(starts[1] - starts[0], 5.95f, 6.05f);

        controller.spawnDifficulty = 4;
        spawner.ChangeSpawnDifficulty();
        starts = WaveStarts(spawner.transform, 9);
        Assert.Equal(2, starts.Count);
        Assert.InRange(starts[1] - starts[0], 3.95f, 4.05f);

        Ship.Death();
        Assert.Empty(WaveStarts(spawner.transform, 10));
    }

    /// <summary>
    /// Runs seconds × 60 frames and records the time whenever the spawner has moved since the last
    /// record, which marks a wave start.
    /// </summary>
    static List<float> WaveStarts(Transform spawner, float seconds)
    {
        var starts = new List<float>();
        Vector3 centre = spawner.position;
        for (int i = 0; i < seconds * 60; i++)
        {
            Host.Frame();
            if ((spawner.position - centre).magnitude > 0)
            {
                starts.Add(Time.time);
                centre = spawner.position;
            }
        }
        return starts;
    }

    [Fact]
    public void EnemiesDieOnceTheirHealthIsSpent()
    {
        Play();
        Quiet();
        // A sniper takes 30 from bullets, and a bomb enemy takes 300 from bullets or from bombs;
        // each enemy is placed at its own x.
        Assert.Equal(30, DamageToKill("Enemy6", "Bullet", -40));
        Assert.Equal(300, DamageToKill("Enemy5", "Bullet", 0));
        Assert.Equal(300, DamageToKill("Enemy5", "Bomb", 40));
    }

    /// <summary>
    /// Fires shots one at a time from the enemy's own spot, 0.05 s apart, and sums their damage
    /// until the enemy is inactive, so the total equals its health only when that is a multiple of
    /// a shot's damage.
    /// </summary>
    int DamageToKill(string enemyPrefab, string shotPrefab, float x)
    {
        GameObject enemy = Spawn(enemyPrefab, x, -20, 90);
        int damage = 0;
        while (!Gone(enemy))
        {
            GameObject shot = Spawn(shotPrefab, enemy.transform.position.x, enemy.transform.position.z, 270);
            Host.Run(0.05f);
            damage += shot.GetComponent<Script_BulletBehaviour>().damage;
        }
        return damage;
    }

    [Fact]
    public void TheHighscoreFileIsOnlyWrittenWhenBeatenAndAnUnreadableOneIsIgnored()
    {
        File.WriteAllText(HighscoreFile, "{ \"highscore\": 5000 }");
        Load();
        Play();
        controller.AddPoints(100);
        for (int i = 0; i < 3; i++)
        {
            controller.SubtractLives();
        }
        // The text, spaces included, is unchanged, so a game ending below 5000 leaves the file
        // unwritten.
        Assert.Equal("{ \"highscore\": 5000 }", File.ReadAllText(HighscoreFile));

        File.WriteAllText(HighscoreFile, "not json");
        Load();
        Assert.Contains("highscore=0 music=title", scene.Screen());
    }

    [Fact]
    public void ValidatorsRefuseNonDigitsAndThePhoneNumberStopsAtTenDigits()
    {
        // The slash and the colon sit just before 0 and just after 9 in ASCII, so both ends of the
        // digit range are tested.
        Assert.Equal("text=\"\" caret=0", ArenaScene.Type(new TMP_DigitValidator(), "a/:"));
        Assert.Equal("text=\"(123) \" caret=6", ArenaScene.Type(new TMP_PhoneNumberValidator(), "12a/:3"));
        // Digits past the tenth are dropped.
        Assert.Equal("text=\"(123) 456-7890\" caret=14", ArenaScene.Type(new TMP_PhoneNumberValidator(), "123456789012"));
    }
}
