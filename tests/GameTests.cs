using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>One short test for each thing the game does, run through the example's scene.</summary>
public class GameTests : SceneTest
{
    [Fact]
    public void TitleShowsTheSavedHighscoreTitleMusicAndAFlashingPressStart()
    {
        // Written before Load, so the new scene starts with 4200; the scene built by the
        // constructor came before the file existed.
        File.WriteAllText(HighscoreFile, "{\"highscore\":4200}");
        Load();
        Assert.Contains("panels=highscore,title,pressstart score=0 multiplier=0 lives=0 highscore=4200 music=title player=none", scene.Screen());
        // Within 0.8 s the press-start panel has gone, and it is back by 1.05 s, which is the
        // flashing.
        Host.Run(0.8f);
        Assert.Contains("panels=highscore,title score", scene.Screen());
        Host.Run(0.25f);
        Assert.Contains("panels=highscore,title,pressstart score", scene.Screen());
    }

    [Fact]
    public void FireOnTheTitleShowsPlayAndQuit()
    {
        Host.Frame();
        // Before Fire1 the Play button is not shown, so clicking it does nothing and Click returns
        // false.
        Assert.False(scene.Click("Play"));
        Input.PressButton("Fire1");
        Host.Frame();
        Assert.Contains("panels=title,playquit score", scene.Screen());
    }

    [Fact]
    public void PlayStartsAGameWithThreeSecondsOfInvincibility()
    {
        Play();
        Assert.Contains("panels=gameplay score=0 multiplier=1 lives=3 highscore=0 music=gameplay player=(0.0,3.0,0.0)", scene.Screen());
        Assert.Equal(2, controller.spawnDifficulty);
        // The hull collider stays off for about three seconds: still off at 2.9 s and on again by
        // 3.1 s.
        var hull = scene.player.GetComponent<MeshCollider>();
        Host.Run(2.9f);
        Assert.False(hull.enabled);
        Host.Run(0.2f);
        Assert.True(hull.enabled);
    }

    [Fact]
    public void PauseStopsTimeAndResumeOrRestartGoOn()
    {
        Play();
        Input.PressButton("Pause");
        Host.Frame();
        Assert.Contains("panels=gameplay,paused score", scene.Screen());
        Assert.Equal((0f, 0.25f), (Time.timeScale, AudioListener.volume));
        var pausedText = Get<TextMeshProUGUI>(controller, "pausedText");
        // Game time stands still while paused, yet the paused text keeps changing size, so it is
        // animated even at time scale 0.
        float time = Time.time, size = pausedText.fontSize;
        Host.Run(0.1f);
        Assert.Equal(time, Time.time);
        Assert.NotEqual(size, pausedText.fontSize);

        Assert.True(scene.Click("Resume"));
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.Contains("panels=gameplay score", scene.Screen());
        // Points are added first so that Restart is seen to reset the score to 0, not merely leave
        // it there.
        controller.AddPoints(300);
        Input.PressButton("Pause");
        Host.Frame();
        Assert.True(scene.Click("Restart"));
        Assert.Contains("panels=gameplay score=0 multiplier=1 lives=3", scene.Screen());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void QuitAsksForConfirmation()
    {
        Host.Frame();
        Input.PressButton("Fire1");
        Host.Frame();
        // Quit opens a confirmation panel instead of quitting, and No goes back to the Play and
        // Quit panel.
        Assert.True(scene.Click("Quit"));
        Assert.Contains("panels=title,areyousure score", scene.Screen());
        Assert.True(scene.Click("No"));
        Assert.Contains("panels=title,playquit score", scene.Screen());
        // Quit again, this time answered with Yes; until then no quit has been asked of
        // Application.
        scene.Click("Quit");
        Assert.False(Application.quitRequested);
        Assert.True(scene.Click("Yes"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void PointsAreMultipliedAndANewHighscoreFlashesOnce()
    {
        Play();
        // Two raises take the multiplier from 1 to 3, so 500 points give 1500, which beats the
        // high score of 0.
        controller.AddMultiplier();
        controller.AddMultiplier();
        controller.AddPoints(500);
        Assert.Contains("score=1500 multiplier=3 lives=3", scene.Screen());
        Assert.Contains("newhighscore", scene.Screen());
        // After 1.3 s, more points that beat the high score again do not bring the notice back.
        Host.Run(1.3f);
        controller.AddPoints(500);
        Assert.DoesNotContain("newhighscore", scene.Screen());
        // 333000 × 3 = 999000 on top of 3000 makes 1002000, past one million, which adds a fourth
        // life.
        controller.AddPoints(333000);
        Assert.Contains("score=1002000 multiplier=3 lives=4", scene.Screen());
    }

    [Fact]
    public void ABeatenHighscoreIsSavedAtGameOverAndLoadedAtTheNextStart()
    {
        Play();
        // 700 beats the high score of 0, and losing all three lives ends the game, which saves it.
        controller.AddPoints(700);
        for (int i = 0; i < 3; i++)
        {
            controller.SubtractLives();
        }
        Assert.Contains("highscore=700 music=gameover", scene.Screen());
        // Load puts the static high score back to 0, so the 700 shown can only come from the saved
        // file.
        Load();
        Assert.Contains("highscore=700 music=title", scene.Screen());

        // Leaving a paused game by Restart, or by Quit and Yes, saves a beaten high score too.
        int points = 700;
        foreach (string[] leave in new[] { new[] { "Restart" }, new[] { "Quit", "Yes" } })
        {
            Play();
            // The target rises before it is added, so the two runs score 800 and then 900, each
            // beating the last saved value.
            controller.AddPoints(points += 100);
            Input.PressButton("Pause");
            Host.Frame();
            // From the pause panel: Restart alone, or Quit followed by Yes on the confirmation.
            Assert.All(leave, button => Assert.True(scene.Click(button)));
            Load();
            Assert.Contains($"highscore={points} music=title", scene.Screen());
        }
    }

    [Fact]
    public void TwentyKillsRaiseTheMultiplierDropAPowerupAndTheDifficulty()
    {
        Play();
        // Nineteen kills change nothing; the twentieth raises the multiplier to 2, drops the first
        // powerup, an L, and steps the difficulty from 2 to 3.
        for (int i = 0; i < 19; i++)
        {
            controller.AddKill(new Vector3(20, 3, 0));
        }
        Assert.Contains("multiplier=1", scene.Screen());
        Assert.Equal(0, Count("Tag_Powerup"));
        controller.AddKill(new Vector3(20, 3, 0));
        Assert.Contains("multiplier=2", scene.Screen());
        Assert.Equal("PowerupL(Clone)", GameObject.FindGameObjectsWithTag("Tag_Powerup").Single().name);
        Assert.Equal(3, controller.spawnDifficulty);
    }

    [Fact]
    public void ATouchCostsALifeHalvesTheMultiplierAndThePlayerRespawns()
    {
        Play();
        Quiet();
        // 3.1 s passes the start's three seconds with the hull off, so the touch below can land.
        Host.Run(3.1f);
        for (int i = 0; i < 4; i++)
        {
            // Four raises take the multiplier from 1 to 5; after the touch it reads 3.
            controller.AddMultiplier();
        }
        controller.AddWeaponPower();
        // The ship and a sniper are put on the same spot, so they touch within the next 0.05 s.
        Ship.transform.position = new Vector3(10, 3, 10);
        Spawn("Enemy6", 10, 10);
        Host.Run(0.05f);
        Assert.Contains("multiplier=3 lives=2 highscore=0 music=gameplay player=none", scene.Screen());
        Assert.Equal(0, controller.weaponPower);
        Host.Run(2f);
        Assert.Contains("player=(0.0,3.0,0.0)", scene.Screen());
        Assert.True(controller.isGameActive);

        controller.SubtractLives();
        controller.SubtractLives();
        Assert.Contains("lives=0 highscore=0 music=gameover", scene.Screen());
        Assert.Equal(0, controller.weaponPower);
    }

    [Fact]
    public void KeysAndStickMoveThePlayerInWorldDirectionsInsideTheArena()
    {
        Play();
        Quiet();
        Input.mousePosition = new Vector3(960, 1000, 0);
        // Forward keys for 2 s carry the ship to the far edge near z 39 with x unchanged; the
        // horizontal axis for 3 s then carries it to the side edge near x −76.
        Input.SetAxis("VerticalKeys", 1);
        Host.Run(2f);
        Assert.InRange(Ship.transform.position.z, 38.5f, 39.8f);
        Assert.InRange(Ship.transform.position.x, -0.1f, 0.1f);
        Input.SetAxis("VerticalKeys", 0);
        Input.SetAxis("Horizontal", -1);
        Host.Run(3f);
        Assert.InRange(Ship.transform.position.x, -76.8f, -75f);
    }

    [Fact]
    public void TheMouseAimsAndFiresBulletsThatTravelAndHit()
    {
        Play();
        Quiet();
        // The sniper at x 40 lies on the line of fire of the aim this mouse position gives, yaw 0;
        // one frame with the button held already fires.
        GameObject sniper = Spawn("Enemy6", 40, 0, 180);
        Input.mousePosition = new Vector3(1700, 540, 0);
        Input.SetMouseButton(true);
        Host.Frame();
        Assert.Equal(0f, Ship.transform.eulerAngles.y, 1);
        Assert.True(Count("Tag_Player_Bullet") > 0);
        Host.Run(0.6f);
        // Within 0.6 s the bullets cross the 40 units and kill the sniper, worth 500 at multiplier
        // 1.
        Assert.True(Gone(sniper));
        Assert.Contains("score=500", scene.Screen());
    }

    [Fact]
    public void TheBombRingHas120BombsAndDeathRemovesThePlayer()
    {
        Play();
        Quiet();
        // One bomb makes a ring of 120 pink bullets which, 0.2 s later, lies between 12 and 20
        // units from the ship.
        Ship.FireBomb();
        Assert.Equal(120, Count("Tag_Pink_Bullet"));
        Host.Run(0.2f);
        Assert.All(GameObject.FindGameObjectsWithTag("Tag_Pink_Bullet"), b => Assert.InRange((b.transform.position - Ship.transform.position).magnitude, 12f, 20f));
        Host.Run(1.5f);
        // All 120 ring bullets are still there after the player's death, so that death does not
        // clear them.
        Ship.Death();
        Assert.Equal(120, Count("Tag_Pink_Bullet"));
        Assert.NotNull(GameObject.Find("DeathParticles(Clone)"));
        Assert.Contains("player=none", scene.Screen());
        Assert.False(controller.isGameActive);
    }

    [Fact]
    public void AWaveHasDifficultyTimesTwoPlusTwoEnemiesAwayFromThePlayer()
    {
        var spawner = GameObject.Find("SpawnController");
        var sniper = scene.prefabs["Enemy6"];
        ArenaScene.Set(spawner.GetComponent<Script_SpawnController>(), ("enemyArray", new[] { sniper, sniper }));
        Play();
        Vector3 centre = spawner.transform.position;
        Assert.True((centre - Ship.transform.position).magnitude > 12);
        Host.Run(1.1f);
        Assert.Equal(1, Count("Tag_Enemy"));
        Host.Run(1.7f);
        // With difficulty 2 the wave holds 2 × 2 + 2 = 6 enemies, all present by 2.8 s while only
        // one was there at 1.1 s.
        Assert.Equal(6, Count("Tag_Enemy"));
    }

    [Fact]
    public void ABombEnemySpinsFlashesNearThePlayerAndExplodes()
    {
        Play();
        Quiet();
        GameObject bomb = Spawn("Enemy5", 10, 0);
        Host.Frame();
        // Two frames give two different headings, so the bomb enemy turns from frame to frame.
        float heading = bomb.transform.eulerAngles.y;
        Host.Frame();
        Assert.NotEqual(heading, bomb.transform.eulerAngles.y);
        // At 10 units from the player it explodes between 1 s and 1.6 s after spawning, leaving a
        // BombDamage object and 1000 points.
        Host.Run(1f);
        Assert.False(Gone(bomb));
        Host.Run(0.6f);
        Assert.True(Gone(bomb));
        Assert.NotNull(GameObject.Find("BombDamage(Clone)"));
        Assert.Contains("score=1000", scene.Screen());

        // Spawned on the player in a frame with a physics step (every frame but each sixth), the
        // touch comes before the first Update starts the timer.
        while (Mathf.Abs(Time.time * 60 % 6 - 1) > 0.01f || Time.time < 3.2f)
        {
            Host.Frame();
        }
        bomb = Spawn("Enemy5", 0, 0);
        Host.Frame();
        // Spawned on the player, it explodes within one frame; the player keeps three lives and
        // multiplier 1 and the score reaches 2000.
        Assert.True(Gone(bomb));
        Assert.Contains("score=2000 multiplier=1 lives=3", scene.Screen());
    }

    [Fact]
    public void ASniperDriftsShootsTowardThePlayerEveryTwoSecondsAndDiesInAnExplosion()
    {
        Play();
        Quiet();
        GameObject sniper = Spawn("Enemy6", 30, -30, 270);
        float spawned = Time.time;
        var shots = new List<(float time, GameObject shot, Vector3 from)>();
        while (shots.Count < 2)
        {
            Host.Frame();
            // Enemy bullets carry no tag, so new EnemyBullet clones are picked out by name among
            // untagged objects and kept with the time and place they were first seen.
            shots.AddRange(GameObject.FindGameObjectsWithTag("Untagged").Where(o => o.name == "EnemyBullet(Clone)" && shots.All(s => s.shot != o)).Select(o => (Time.time, o, o.transform.position)));
        }
        // The first shot comes 2 to 2.05 s after spawning and the second about 2 s after it.
        Assert.InRange(shots[0].time - spawned, 2f, 2.05f);
        Assert.InRange(shots[1].time - shots[0].time, 1.95f, 2.05f);
        // By the first shot the sniper has drifted from z −30 to between 20 and 21, and each shot
        // leaves within 25 degrees of the line to the player.
        Assert.InRange(shots[0].from.z, 20f, 21f);
        Assert.All(shots, s => Assert.True(Vector3.Angle(s.shot.transform.right, Ship.transform.position - s.from) <= 25.01f));

        // A BombDamage object placed on the sniper kills it within 0.05 s for 500 points.
        Spawn("BombDamage", sniper.transform.position.x, sniper.transform.position.z);
        Host.Run(0.05f);
        Assert.True(Gone(sniper));
        Assert.Contains("score=500", scene.Screen());
    }

    [Fact]
    public void PowerupsTakeEffectWhenThePlayerPicksThemUp()
    {
        Play();
        Quiet();
        // Waits out the start's invincibility so the hull collider is on and can touch the
        // pickups.
        Host.Run(3.1f);
        foreach (string kind in new[] { "M", "P", "L", "L", "L", "L" })
        {
            Spawn("Powerup" + kind, 0, 0);
            Host.Run(0.05f);
        }
        // Together the M, the P and four L pickups leave 6000 points, multiplier 2, weapon power 3
        // and no powerup lying around.
        Assert.Contains("score=6000 multiplier=2", scene.Screen());
        Assert.Equal(3, controller.weaponPower);
        Assert.Equal(0, Count("Tag_Powerup"));
        // B sets off the same 120-bullet ring as FireBomb.
        Spawn("PowerupB", 0, 0);
        Host.Run(0.05f);
        Assert.Equal(120, Count("Tag_Pink_Bullet"));
    }

    [Fact]
    public void ARigidbodyAtTheEdgeIsPushedBackIn()
    {
        Play();
        Quiet();
        GameObject bomb = Spawn("Enemy5", 77, 0);
        // Started at x 77 and moving outward, the bomb enemy is back inside 76.5 after 0.5 s.
        bomb.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 4);
        Host.Run(0.5f);
        Assert.True(bomb.transform.position.x < 76.5f);

        // Moving straight out, it is turned back, not stopped at the edge.
        bomb = Spawn("Enemy5", -76.5f, 0);
        // Moving straight out from −76.5, it ends past −76, further in than where it began.
        bomb.GetComponent<Rigidbody>().velocity = new Vector3(-3, 0, 0);
        Host.Run(0.5f);
        Assert.True(bomb.transform.position.x > -76);
    }

    [Fact]
    public void WallsMirrorTheHeadingOnceAndStarsReverseTheirSpin()
    {
        Play();
        Quiet();
        GameObject sniper = Spawn("Enemy6", 0, 36, 300);
        Host.Run(0.3f);
        // Heading 300 into the wall near z 39 becomes 60 after a single bounce, and the sniper
        // stays below z 39.
        Assert.Equal(60f, sniper.transform.eulerAngles.y, 1);
        Assert.True(sniper.transform.position.z < 39);

        // A star is built by hand with its tag, spin script and wall-bounce script, placed on the
        // wall at z 40, and put into the scene by Host.Load.
        var star = new GameObject("Star") { tag = "Tag_Star" };
        star.transform.position = new Vector3(0, 3, 40);
        var spin = star.AddComponent<Script_Enemy4Behaviour>();
        star.AddComponent<Script_StayWithinBoundsWallBounce>();
        Host.Load(star);
        Host.Run(0.1f);
        Assert.Equal(-180f, spin.rotationSpeed);
    }

    [Fact]
    public void ParticleEffectsRemoveThemselvesAfterASecond()
    {
        // No Play is needed; the particles are still there at 0.95 s and gone by 1.05 s.
        GameObject particles = Spawn("DeathParticles", 0, 0);
        Host.Run(0.95f);
        Assert.False(Gone(particles));
        Host.Run(0.1f);
        Assert.True(Gone(particles));
    }

    /// <summary>
    /// The letter is dropped and the caret sits after the three digits kept.
    /// </summary>
    [Fact]
    public void TheDigitValidatorKeepsDigitsOnly() => Assert.Equal("text=\"123\" caret=3", ArenaScene.Type(new TMP_DigitValidator(), "12a3"));

    /// <summary>
    /// Ten digits become (123) 456-7890, fourteen characters, with the caret at the end.
    /// </summary>
    [Fact]
    public void ThePhoneValidatorFormatsTenDigits() => Assert.Equal("text=\"(123) 456-7890\" caret=14", ArenaScene.Type(new TMP_PhoneNumberValidator(), "1234567890"));
}
