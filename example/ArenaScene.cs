// Builds the arena's scene in code, as the Unity editor would hold it (objects, tags, serialized
// fields, prefabs, buttons), and loads it on the stand-in. Art and sound are blank named placeholders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArenaScene
{
    public readonly Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();
    public readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public readonly List<Button> buttons = new List<Button>();
    public readonly Script_GameController controller;
    public readonly GameObject player;
    readonly AudioSource music;
    readonly Dictionary<string, TextMeshProUGUI> texts = new Dictionary<string, TextMeshProUGUI>();

    public ArenaScene()
    {
        Host.Reset();
        GameObject camera = Make("Main Camera", "MainCamera", 48);
        camera.AddComponent<Camera>();
        camera.transform.eulerAngles = new Vector3(90, 0, 0);

        GameObject particles = Prefab("DeathParticles", "Untagged", 0);
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<Script_ParticleSystemSuicide>();
        GameObject bombDamage = Prefab("BombDamage", "Tag_Explosion", 10);
        bombDamage.AddComponent<ParticleSystem>();
        bombDamage.AddComponent<Script_ParticleSystemSuicide>();
        Prefab("Bullet", "Tag_Player_Bullet", 0.5f).AddComponent<Script_BulletBehaviour>();
        Prefab("Bomb", "Tag_Pink_Bullet", 0.5f).AddComponent<Script_BulletBehaviourPink>();
        Prefab("EnemyBullet", "Untagged", 0).AddComponent<Script_BulletBehaviour>();
        var deathParticles = new[] { particles.GetComponent<ParticleSystem>() };

        GameObject enemy6 = Prefab("Enemy6", "Tag_Enemy", 1.5f);
        Set(enemy6.AddComponent<Script_Enemy6Behaviour>(), ("enemyBullet", prefabs["EnemyBullet"]), ("deathParticles", deathParticles),
            ("audioPlayer", enemy6.AddComponent<AudioSource>()), ("soundEnemy6Array", Clips("laser", 2)), ("soundExplosionSmallArray", Clips("explosionsmall", 2)));
        enemy6.AddComponent<Script_StayWithinBoundsWallBounce>();

        GameObject enemy5 = Prefab("Enemy5", "Tag_Bomb", 2.5f);
        enemy5.AddComponent<MeshRenderer>().materials = new[] { "rock", "glow", "flash" }.Select(n => new Material { name = n }).ToArray();
        Set(enemy5.AddComponent<Script_Enemy5Behaviour>(), ("deathParticles", deathParticles), ("bombDamage", bombDamage),
            ("audioPlayer", enemy5.AddComponent<AudioSource>()), ("soundEnemy5Array", Clips("beep", 2)), ("soundExplosionLargeArray", Clips("explosionlarge", 2)));
        enemy5.AddComponent<Rigidbody>();
        enemy5.AddComponent<Script_StayWithinBoundsRb>();

        var powerups = new List<GameObject>();
        foreach (string kind in new[] { "M", "L", "P", "B" })
        {
            GameObject powerup = Prefab("Powerup" + kind, "Tag_Powerup", 2);
            powerup.GetComponent<Collider>().isTrigger = true;
            MonoBehaviour script = kind switch
            {
                "M" => powerup.AddComponent<Script_PowerupM>(),
                "L" => powerup.AddComponent<Script_PowerupL>(),
                "P" => powerup.AddComponent<Script_PowerupP>(),
                _ => powerup.AddComponent<Script_PowerupB>(),
            };
            Set(script, ("soundPowerup", Clip("powerup")));
            powerups.Add(powerup);
        }

        player = Make("Player", "Tag_Player", 3);
        player.AddComponent<MeshCollider>().radius = 1.5f;
        AudioSource laser = player.AddComponent<AudioSource>();
        laser.clip = Clip("playerlaser");
        Set(player.AddComponent<Script_PlayerController>(), ("deathParticles", deathParticles), ("audioPlayer", laser), ("soundPlayerBomb", Clip("playerbomb")),
            ("soundExplosionPlayerArray", Clips("explosionplayer", 2)), ("weaponArray", new[] { prefabs["Bullet"], prefabs["Bomb"] }));

        GameObject spawnController = Make("SpawnController", "Untagged", 3);
        Set(spawnController.AddComponent<Script_SpawnController>(), ("enemyArray", new[] { enemy6, enemy5, enemy6, enemy5, enemy6, enemy5 }));
        Make("SpawnParticles", "Untagged", 3, spawnController).AddComponent<ParticleSystem>();

        GameObject canvas = Make("Canvas", "Untagged", 0);
        GameObject game = Make("GameController", "GameController", 3);
        controller = game.AddComponent<Script_GameController>();
        music = game.AddComponent<AudioSource>();
        Panel(canvas, "gameplay", "scoreText", "multiplierText", "livesText");
        Panel(canvas, "highscore", "highscoreText", "highscorePrefixText");
        Panel(canvas, "title", "titleText");
        Panel(canvas, "gameover", "gameoverText");
        Panel(canvas, "pressstart", "pressStartText");
        Panel(canvas, "newhighscore", "newHighscoreText");
        Panel(canvas, "paused", "pausedText");
        Panel(canvas, "playquit");
        Panel(canvas, "areyousure");
        Button("playquit", "Play", controller.StartGameplay);
        Button("playquit", "Quit", controller.AreYouSure);
        Button("paused", "Resume", controller.Unpause);
        Button("paused", "Restart", controller.Restart);
        Button("paused", "Quit", controller.AreYouSure);
        Button("areyousure", "Yes", controller.QuitApplication);
        Button("areyousure", "No", controller.NoNotSure);
        texts["scoreText"].text = texts["multiplierText"].text = texts["livesText"].text = "0";
        Set(controller, ("canvas", canvas), ("gameplayUIObjects", panels["gameplay"]), ("highscoreUIObjects", panels["highscore"]),
            ("titleUIObjects", panels["title"]), ("gameoverUIObjects", panels["gameover"]), ("pressStartUIObjects", panels["pressstart"]),
            ("newHighscoreTextUIObjects", panels["newhighscore"]), ("pausedUIObjects", panels["paused"]), ("playQuitButtonUIObjects", panels["playquit"]),
            ("areYouSureButtonUIObjects", panels["areyousure"]), ("musicPlayer", music), ("voicePlayer", game.AddComponent<AudioSource>()),
            ("soundPlayer", game.AddComponent<AudioSource>()), ("titleMusic", Clip("title")), ("gameoverMusic", Clip("gameover")),
            ("gameplayMusic", Clip("gameplay")), ("voiceGetReadyArray", Clips("getready", 4)), ("voiceMultiplierUpArray", Clips("multiplierup", 3)),
            ("voiceLaserUpArray", Clips("laserup", 3)), ("voiceExtraLife", Clip("extralife")), ("voiceNewHighscore", Clip("newhighscore")),
            ("voiceGameover", Clip("gameovervoice")), ("soundPowerup", Clip("powerup")), ("player", player),
            ("PowerupArray", powerups.ToArray()), ("spawnController", spawnController.GetComponent<Script_SpawnController>()));
        foreach (var text in texts)
        {
            Set(controller, (text.Key, text.Value));
        }

        Host.Load(camera, game, canvas, player, spawnController);
    }

    /// <summary>The screen line: panels shown, score, lives, music, the player and objects by tag.</summary>
    public string Screen()
    {
        Transform ship = player.transform;
        string tags = string.Join(" ", new[] { "Tag_Enemy", "Tag_Bomb", "Tag_Powerup", "Tag_Player_Bullet" }.Select(t => $"{t}={GameObject.FindGameObjectsWithTag(t).Length}"));
        return $"t={Time.time:F2} panels={string.Join(",", panels.Where(p => p.Value.activeInHierarchy).Select(p => p.Key))} score={texts["scoreText"].text}"
            + $" multiplier={texts["multiplierText"].text} lives={texts["livesText"].text} highscore={texts["highscoreText"].text}"
            + $" music={(music.isPlaying ? music.clip.name : "none")} player={(player.activeSelf ? Place(ship) : "none")} {tags}";
    }

    public static string Place(Transform t) => $"({t.position.x:F1},{t.position.y:F1},{t.position.z:F1})@{t.eulerAngles.y:F0}";

    /// <summary>Clicks a visible button; false when none of that name is shown.</summary>
    public bool Click(string name)
    {
        Button button = buttons.FirstOrDefault(b => b.name == name && b.gameObject.activeInHierarchy);
        button?.onClick.Invoke();
        return button != null;
    }

    GameObject Make(string name, string tag, float y, GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(0, y, 0);
        if (parent != null)
        {
            o.transform.SetParent(parent.transform);
        }
        return o;
    }

    GameObject Prefab(string name, string tag, float radius)
    {
        GameObject prefab = prefabs[name] = Make(name, tag, 3);
        if (radius > 0)
        {
            prefab.AddComponent<Collider>().radius = radius;
        }
        return prefab;
    }

    void Panel(GameObject canvas, string name, params string[] textNames)
    {
        panels[name] = Make(name, "Untagged", 0, canvas);
        foreach (string textName in textNames)
        {
            texts[textName] = Make(textName, "Untagged", 0, panels[name]).AddComponent<TextMeshProUGUI>();
        }
    }

    void Button(string panel, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Make(name, "Untagged", 0, panels[panel]).AddComponent<Button>();
        button.name = name;
        button.onClick.AddListener(onClick);
        buttons.Add(button);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioClip[] Clips(string name, int count) => Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray();

    /// <summary>Types each character the way TextMesh Pro's input field uses a custom validator: the
    /// field keeps the text and caret that Validate leaves.</summary>
    public static string Type(TMP_InputValidator validator, string typed)
    {
        string text = "";
        int caret = 0;
        foreach (char ch in typed)
        {
            validator.Validate(ref text, ref caret, ch);
        }
        return $"text=\"{text}\" caret={caret}";
    }

    /// <summary>Sets serialized fields, as the editor does.</summary>
    public static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
