/*
 * Runs the game's three screens (title, gameplay and game over) by switching UI groups, music and
 * voice clips, and tracks score, lives, multiplier and kills for one play. Awake loads the stored
 * high score and opens the title screen. Pressing Fire1 on the title or game-over screen reveals
 * the play/quit buttons, whose handlers lead into StartGameplay, Restart or QuitApplication.
 * During play, enemies call AddPoints, AddKill and SubtractLives. These calls raise difficulty,
 * spawn powerups and grant or remove lives, and SubtractLives either respawns the player or opens
 * the game-over screen. The high score is written as JSON at game over, on restart and on quit,
 * but only when the current game beat it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.IO;
using System;
using UnityEngine.SocialPlatforms.Impl;

//Game Controller Script. This script controls all the UI updates, spawning, uses highscore saving and the conditions for winning and losing the game

public class Script_GameController : MonoBehaviour
{
    //UI Elements
    [SerializeField] private GameObject canvas;
    /// <summary>
    /// Each of these UI groups is shown or hidden as a whole by the screen methods (TitleScreen,
    /// GameoverScreen, StartGameplay, Pause).
    /// </summary>
    [SerializeField] private GameObject gameplayUIObjects;
    [SerializeField] private GameObject highscoreUIObjects;
    [SerializeField] private GameObject titleUIObjects;
    [SerializeField] private GameObject gameoverUIObjects;
    [SerializeField] private GameObject pressStartUIObjects;
    [SerializeField] private GameObject newHighscoreTextUIObjects;
    [SerializeField] private GameObject pausedUIObjects;
    [SerializeField] private GameObject playQuitButtonUIObjects;
    [SerializeField] private GameObject areYouSureButtonUIObjects;
    /// <summary>
    /// The group that PlayQuitScreen and NoNotSure bring back. TitleScreen and GameoverScreen point
    /// it at the play/quit buttons, and Pause points it at the paused group, so "No" on the
    /// confirmation returns to whichever screen asked.
    /// </summary>
    [SerializeField] private GameObject previousUIObjects;


    [SerializeField] private TextMeshProUGUI pausedText;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI multiplierText;
    [SerializeField] private TextMeshProUGUI livesText;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI gameoverText;
    [SerializeField] private TextMeshProUGUI highscoreText;
    [SerializeField] private TextMeshProUGUI highscorePrefixText;
    [SerializeField] private TextMeshProUGUI newHighscoreText;
    [SerializeField] private TextMeshProUGUI pressStartText;

    //Main Game Audio
    [SerializeField] private AudioSource musicPlayer;
    [SerializeField] private AudioSource voicePlayer;
    [SerializeField] private AudioSource soundPlayer;
    [SerializeField] private AudioClip titleMusic;
    [SerializeField] private AudioClip gameoverMusic;
    [SerializeField] private AudioClip gameplayMusic;
    [SerializeField] private AudioClip[] voiceGetReadyArray;
    [SerializeField] private AudioClip[] voiceMultiplierUpArray;
    [SerializeField] private AudioClip[] voiceLaserUpArray;
    [SerializeField] private AudioClip voiceExtraLife;
    [SerializeField] private AudioClip voiceNewHighscore;
    [SerializeField] private AudioClip voiceGameover;
    [SerializeField] private AudioClip soundPowerup;
    /// <summary>
    /// Index of the next clip in voiceMultiplierUpArray. AddMultiplier wraps it to 0 at the array
    /// end, and it resets to 0 at game start and on every lost life.
    /// </summary>
    [SerializeField] private int multiplierVoiceArrayIndexTracker;

    //Player, Powerups, and Spawning
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject[] PowerupArray;
    [SerializeField] private GameObject powerupSelected;
    /// <summary>
    /// While true, the next powerup is always PowerupArray[1] instead of a random pick. It is
    /// cleared after the first powerup of each game.
    /// </summary>
    [SerializeField] private bool firstPowerUp;
    [SerializeField] private Script_SpawnController spawnController;
    [SerializeField] private int powerupSeed;

    //Player and Game Progression variables
    [SerializeField] private int kills;
    /// <summary>
    /// kills resets to 0 each time it reaches 20, which drives powerup spawns. killsInGame counts
    /// the whole game and drives the difficulty thresholds.
    /// </summary>
    [SerializeField] private int killsInGame;
    [SerializeField] private int lives;
    [SerializeField] private int score;
    /// <summary>
    /// Score at which the next extra life is granted. After each grant it takes nextExtraLifeStep,
    /// which then doubles: 1,000,000 → 5,000,000 → 10,000,000 → 20,000,000.
    /// </summary>
    [SerializeField] private int extraLife;
    [SerializeField] private int nextExtraLifeStep;
    [SerializeField] private int multiplier;
    /// <summary>
    /// Static, so the value is shared by every instance of this class rather than held per object.
    /// </summary>
    [SerializeField] private static int highscore;
    [SerializeField] private bool newHighscore;
    [SerializeField] private bool waitingForCoin;
    [SerializeField] private bool waitingForRestart;
    public bool paused;
    /// <summary>
    /// Enemy scripts read this flag and stop moving, firing or reacting to the player while it is
    /// false.
    /// </summary>
    public bool isGameActive;
    /// <summary>
    /// Raised from 2 to 6 as killsInGame reaches 20, 100, 200 and 300. ChangeSpawnDifficulty is
    /// called after each change.
    /// </summary>
    public int spawnDifficulty;
    /// <summary>
    /// Ranges from 0 to 3. Each life lost lowers it by one, not below 0.
    /// </summary>
    public int weaponPower;

    //Startup script to play in game loop - Set defaults for program (high score and first screen)
    private void Awake()
    {
        // Logs the folder that holds persistentdata.dat, the high-score save file.
        Debug.Log(Application.persistentDataPath);
        paused = false;
        isGameActive = false;
        waitingForCoin = false;
        waitingForRestart = false;
        // Loads before TitleScreen runs so the title screen displays the stored high score.
        LoadHighScore();

        TitleScreen();
    }

    //Ensure gamepad coordinates with player, check for pausing, and check input to leave either screen
    void Update()
    {
        if (isGameActive == true)
        {
            // Keeps this controller's object at the player's position during play.
            transform.position = player.transform.position;

            if (Input.GetButtonDown("Pause"))
            {
                if (paused == false)
                {
                    Pause();
                }
                else
                {
                    Unpause();
                }
            }
        }

        // On the title and game-over screens, Fire1 is the "coin" that reveals the play/quit
        // buttons.
        if (waitingForCoin == true || waitingForRestart == true)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                PlayQuitScreen();
            }
        }
        
    }

    //Stop waiting and behaviours that activate on title and game over screen, open up gameplay screen
    public void PlayQuitScreen()
    {
        waitingForCoin = false;
        waitingForRestart = false;

        // Hides the title or game-over overlays and restores the saved UI group, normally the
        // play/quit buttons.
        StopCoroutine(PressStartFlash());
        pressStartUIObjects.SetActive(false);
        highscoreUIObjects.SetActive(false);
        areYouSureButtonUIObjects.SetActive(false);
        previousUIObjects.SetActive(true);


    }

    //Pause, lower volume, open UI and stop game
    void Pause()
    {
        paused = true;
        // Pause and Unpause must alternate for the volume to return to its level: 1 × 0.25 = 0.25,
        // then 0.25 × 4 = 1.
        AudioListener.volume *= 0.25f;
        pausedUIObjects.SetActive(true);
        previousUIObjects = pausedUIObjects;
        StartCoroutine(PauseTextPulse());
        // A time scale of 0 freezes deltaTime and WaitForSeconds coroutines. PauseTextPulse uses
        // real-time waits, so it keeps animating.
        Time.timeScale = 0;
    }

    //Unpause
    public void Unpause()
    {
        paused = false;
        AudioListener.volume *= 4;
        pausedUIObjects.SetActive(false);
        Time.timeScale = 1;
    }

    //Unpause and restart game
    public void Restart()
    {
        Unpause();
        // A high score set in the game that is left is saved first, as at game over.
        if (newHighscore == true)
        {
            SaveHighScore();
        }
        // The player is deactivated here and StartGameplay reactivates it, so the player enters
        // the new game from an inactive state.
        player.SetActive(false);
        StartGameplay();
    }

    //Give more UI options from game over
    public void AreYouSure()
    {
        previousUIObjects.SetActive(false);
        areYouSureButtonUIObjects.SetActive(true);
    }

    //Return to previous screen if answered no
    public void NoNotSure()
    {
        areYouSureButtonUIObjects.SetActive(false);
        previousUIObjects.SetActive(true);
    }

    //Quit game
    public void QuitApplication()
    {
        if (newHighscore == true)
        {
            SaveHighScore();
        }
        Application.Quit();
    }

    //Title screen which startup sequence runs before going to gameplay
    void TitleScreen()
    {
        soundPlayer.clip = soundPowerup;
        soundPlayer.Play();

        // On the first call from Awake the player reference may be unset. GameObject.Find only
        // finds active objects, so the lookup happens before the player is deactivated.
        if (player != null)
        {
            player.SetActive(false);
        }
        else
        {
            player = GameObject.Find("Player");
            player.SetActive(false);
        }

        musicPlayer.Stop();
        musicPlayer.clip = titleMusic;
        musicPlayer.Play();
        gameplayUIObjects.SetActive(false);
        titleUIObjects.SetActive(true);
        gameoverUIObjects.SetActive(false);
        highscoreUIObjects.SetActive(true);
        pressStartUIObjects.SetActive(true);
        newHighscoreTextUIObjects.SetActive(false);
        pausedUIObjects.SetActive(false);
        playQuitButtonUIObjects.SetActive(false);
        areYouSureButtonUIObjects.SetActive(false);
        previousUIObjects = playQuitButtonUIObjects;

        // While this flag is set, Update listens for Fire1 and PressStartFlash keeps looping.
        waitingForCoin = true;
        waitingForRestart = false;
        highscoreText.text = highscore.ToString();
        StartCoroutine(PressStartFlash());
        // TitleTextPulse runs until isGameActive becomes true, so it keeps going for as long as
        // the title screen is up.
        StartCoroutine(TitleTextPulse());

    }

    //Game over screen - leaving this, gameplay can be entered afresh, separating major events
    void GameoverScreen()
    {
        musicPlayer.Stop();
        musicPlayer.clip = gameoverMusic;
        musicPlayer.Play();
        voicePlayer.clip = voiceGameover;
        voicePlayer.Play();
        titleUIObjects.SetActive(false);
        gameoverUIObjects.SetActive(true);
        highscoreUIObjects.SetActive(true);
        newHighscoreTextUIObjects.SetActive(false);
        pressStartUIObjects.SetActive(true);
        pausedUIObjects.SetActive(false);
        playQuitButtonUIObjects.SetActive(false);
        areYouSureButtonUIObjects.SetActive(false);
        previousUIObjects = playQuitButtonUIObjects;

        // Reuses the Fire1 wait and the press-start flash from the title screen.
        waitingForRestart = true;
        highscoreText.text = highscore.ToString();
        StartCoroutine(PressStartFlash());

        // Saves only when this game beat the previous record. newHighscore is set by
        // NewHighscoreFlash and cleared at each game start.
        if (newHighscore == true)
        {
            SaveHighScore();
        }
    }

    //Gameplay strtup and gameplay loop
    public void StartGameplay()
    {
        // Removes objects left over from the previous game by tag before the player is activated.
        DestroyRemainingEnemies("Tag_Powerup");
        DestroyRemainingEnemies("Tag_Bomb");
        DestroyRemainingEnemies("Tag_Star");
        DestroyRemainingEnemies("Tag_Enemy");

        waitingForCoin = false;
        waitingForRestart = false;

        soundPlayer.clip = soundPowerup;
        soundPlayer.Play();
        if (player != null)
        {
            player.SetActive(true);
            transform.position = player.transform.position;
        }
        else
        {
            // This branch runs while the player is still inactive, and GameObject.Find does not
            // find inactive objects.
            player = GameObject.Find("Player");
            player.SetActive(true);
            transform.position = player.transform.position;
        }

        isGameActive = true;
        newHighscore = false;

        score = 0;
        kills = 0;
        killsInGame = 0;
        multiplier = 1;
        multiplierVoiceArrayIndexTracker = 0;
        lives = 3;
        extraLife = 1000000;
        // The extra-life threshold starts at 1,000,000, and this step takes over after the first
        // extra life (see extraLife).
        nextExtraLifeStep = 5000000;
        spawnDifficulty = 2;
        weaponPower = 0;
        firstPowerUp = true;

        musicPlayer.Stop();
        musicPlayer.clip = gameplayMusic;
        musicPlayer.Play();
        // The integer Random.Range excludes its upper bound, so this picks index 0–3 and the array
        // needs at least four clips.
        voicePlayer.clip = voiceGetReadyArray[UnityEngine.Random.Range(0, 4)];
        voicePlayer.Play();
        gameplayUIObjects.SetActive(true);
        titleUIObjects.SetActive(false);
        gameoverUIObjects.SetActive(false);
        newHighscoreTextUIObjects.SetActive(false);
        highscoreUIObjects.SetActive(false);
        pressStartUIObjects.SetActive(false);
        pausedUIObjects.SetActive(false);
        playQuitButtonUIObjects.SetActive(false);
        areYouSureButtonUIObjects.SetActive(false);

        scoreText.text = score.ToString();
        multiplierText.text = multiplier.ToString();
        livesText.text = lives.ToString();

        // Looked up at each game start. AddKill and RespawnPlayer call into it afterward, so it
        // must be set before either runs.
        spawnController = GameObject.Find("SpawnController").GetComponent<Script_SpawnController>();
        spawnController.ChangeSpawnDifficulty();
    }

    //Visual Enhancer for paused Screen
    IEnumerator PauseTextPulse()
    {
        while (paused == true)
        {
            // One cycle grows the font by 25 × 0.25 = 6.25 points and then shrinks it by the same
            // amount. Each step waits 0.01 real seconds, so the cycle runs while time is frozen.
            for (int i = 0; i < 25; i ++)
            {
                pausedText.fontSize += 0.25f;
                yield return new WaitForSecondsRealtime(0.01f);
            }
            for (int i = 0; i < 25; i ++)
            {
                pausedText.fontSize -= 0.25f;
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
        
    }

    //Visual Enhancer for startup Screen
    IEnumerator TitleTextPulse()
    {
        // Each pass squashes the title toward x−0.1, y+0.1 in steps of 0.002, measured from the
        // scale at the start of the pass, then stretches it back from there. For example, (1,1)
        // goes to about (0.9,1.1) and back to about (1,1).
        while (isGameActive == false)
        {
            float originalXScale = titleText.transform.localScale.x;
            float originalYScale = titleText.transform.localScale.y;
            for (float i = 0.002f; i <= 0.1f; i += 0.002f)
            {
                titleText.transform.localScale = new Vector3(originalXScale - i, originalYScale + i, 0);
                yield return new WaitForSeconds(0.01f);

            }
            float newXScale = titleText.transform.localScale.x;
            float newYScale = titleText.transform.localScale.y;
            for (float i = 0.002f; i <= 0.1f; i += 0.002f)
            {
                titleText.transform.localScale = new Vector3(newXScale + i, newYScale - i, 0);
                yield return new WaitForSeconds(0.01f);
            }
        }
    }

    //Flash text on startup UI screen to show we're waiting for confirmation (like a coin is in)
    IEnumerator PressStartFlash()
    {
        // Shows the prompt for 0.75 s and hides it for 0.25 s, repeating until both waiting flags
        // are cleared.
        while (waitingForCoin == true || waitingForRestart == true)
        {
            pressStartUIObjects.SetActive(true);

            yield return new WaitForSeconds(0.75f);

            pressStartUIObjects.SetActive(false);

            yield return new WaitForSeconds(0.25f);
        }
    }

    //Have new highscore screen toggle 3 times for attention
    IEnumerator NewHighscoreFlash()
    {
        // Setting the flag first means AddPoints starts this flash only once per game, even though
        // the high score keeps rising.
        newHighscore = true;
        voicePlayer.clip = voiceNewHighscore;
        voicePlayer.Play();
        for (int i = 0; i < 3; i++)
        {
            newHighscoreTextUIObjects.SetActive(true);

            yield return new WaitForSeconds(0.2f);

            newHighscoreTextUIObjects.SetActive(false);

            yield return new WaitForSeconds(0.2f);
        }
    }

    //Utilise Container class and JSON saving to save high score to persistent data
    void SaveHighScore()
    {
        // Writes JSON such as {"highscore":12345} to persistentdata.dat, replacing any earlier
        // content.
        DataContainer containerData = new DataContainer();

        containerData.highscore = highscore;

        File.WriteAllText(Application.persistentDataPath + "/persistentdata.dat", JsonUtility.ToJson(containerData));
    }

    //Utilise Container class and JSON loading to load high score from persistent data
    void LoadHighScore()
    {
        // With no file, highscore keeps its current value, which is 0 on a first launch.
        if (File.Exists(Application.persistentDataPath + "/persistentdata.dat"))
        { 
            try
            {
                DataContainer containerData = JsonUtility.FromJson<DataContainer>(File.ReadAllText(Application.persistentDataPath + "/persistentdata.dat"));

                if (containerData != null)
                {
                    // A null parse result leaves the current high score unchanged.
                    highscore = containerData.highscore;
                }
            }
            catch (ArgumentException)
            {
            }
        }
    }

    //Method for enemies and powerups to add points, checks for new highscores, extra lives, and applies UI changes
    public void AddPoints(int points)
    {
        if (isGameActive == true)
        {
            // Points are scaled by the current multiplier. For example, 1000 points at multiplier
            // 3 adds 3000.
            score += points * multiplier;

            if (score > highscore)
            {
                highscore = score;
                if (newHighscore == false)
                {
                    StartCoroutine(NewHighscoreFlash());
                }
            }

            scoreText.text = score.ToString();
            scoreText.alpha = 255;
            // Each update enlarges the score text to 156, and ShrinkText then eases it back down.
            scoreText.fontSize = 156;
            StartCoroutine(ShrinkText(scoreText));


            // At most one extra life is granted per call, even if a single large award passes more
            // than one threshold.
            if (score >= extraLife)
            {
                lives ++;
                livesText.text = lives.ToString();
                livesText.alpha = 255;
                livesText.fontSize = 156;
                StartCoroutine(ShrinkText(livesText));
                voicePlayer.clip = voiceExtraLife;
                voicePlayer.Play();

                extraLife = nextExtraLifeStep;
                nextExtraLifeStep *= 2;
            }

        }
    }

    //Visual Enhancer for UI updates
    IEnumerator ShrinkText(TextMeshProUGUI textToShrink)
    {
        // Steps down one point per physics step, for at most 60 steps or 60 points. With a start
        // size of 156, the text ends at 96. The alpha byte drops by 1 on each step.
        float initialFontSize = textToShrink.fontSize;
        Color32 initialColor = textToShrink.color;
        for (int i = 0; i < 60; i++)
        {
            if (textToShrink.fontSize <= initialFontSize - 60f)
            {
                break;
            }

            textToShrink.fontSize -= 1;
            initialColor.a -= 1;
            textToShrink.color = initialColor;

            yield return new WaitForFixedUpdate();
        }
    }

    //Upgrade player weapon or provide points
    public void AddWeaponPower()
    {
        if (weaponPower < 3)
        {
            // The voice clip is chosen before the increment, so levels 0–2 use indices 0–2. At
            // level 3, the pickup gives 1000 points (times the multiplier) instead.
            voicePlayer.clip = voiceLaserUpArray[weaponPower];
            voicePlayer.Play();
            weaponPower ++;
        }
        else
        {
            AddPoints(1000);
        }
    }

    //Add Multiplier and cycle through voice lines
    public void AddMultiplier()
    {
        voicePlayer.clip = voiceMultiplierUpArray[multiplierVoiceArrayIndexTracker];
        voicePlayer.Play();
        multiplierVoiceArrayIndexTracker ++;
        // Wraps the index so the voice lines cycle once the array is used up.
        if (multiplierVoiceArrayIndexTracker >= voiceMultiplierUpArray.Length)
        {
            multiplierVoiceArrayIndexTracker = 0;
        }
        multiplier ++;
        multiplierText.text = multiplier.ToString();
        multiplierText.alpha = 255;
        multiplierText.fontSize = 156;
        StartCoroutine(ShrinkText(multiplierText));
    }

    //Minus lives and then if out of lives, gameover. If player is not dead, respawn player
    public void SubtractLives()
    {
        lives --;
        livesText.text = lives.ToString();
        livesText.alpha = 255;
        livesText.fontSize = 156;
        StartCoroutine(ShrinkText(livesText));
        // Integer halving plus one: 5 → 3, 4 → 3, 2 → 2, 1 → 1. The multiplier never drops below
        // 1.
        multiplier = (multiplier / 2) + 1;
        multiplierVoiceArrayIndexTracker = 0;
        multiplierText.text = multiplier.ToString();
        multiplierText.alpha = 255;
        multiplierText.fontSize = 156;
        StartCoroutine(ShrinkText(multiplierText));
        if (weaponPower > 0)
        {
            weaponPower --;
        }

        // Zero lives ends the game. Otherwise the player returns after a two-second delay.
        if (lives <= 0)
        {
            GameoverScreen();
        }
        else
        {
            StartCoroutine(RespawnPlayer());

        }
        
    }

    //Respawn player after delay
    IEnumerator RespawnPlayer()
    {
        // This is a scaled-time wait, so it does not count down while the game is paused.
        yield return new WaitForSeconds(2f);
        player.SetActive(true);
        isGameActive = true;
        spawnController.ChangeSpawnDifficulty();
    }

    //Kill method mostly so that making a new powerup when it has enough kills works
    public void AddKill(Vector3 spawnPosition)
    {
        if (isGameActive == true)
        {
            kills ++;
            killsInGame ++;

            // Exact equality fires each threshold once, because killsInGame rises by one per call
            // and resets only at game start.
            if (killsInGame == 20)
            {
                spawnDifficulty = 3;
                spawnController.ChangeSpawnDifficulty();
            }
            if (killsInGame == 100)              
            {
                spawnDifficulty = 4;
                spawnController.ChangeSpawnDifficulty();
            }
            if (killsInGame == 200)
            {
                spawnDifficulty = 5;
                spawnController.ChangeSpawnDifficulty();
            }
            if (killsInGame == 300)
            {
                spawnDifficulty = 6;
                spawnController.ChangeSpawnDifficulty();
            }

            // Every 20th kill raises the multiplier and drops a powerup where the killed enemy
            // died.
            if (kills >= 20)
            {
                AddMultiplier();
                if (firstPowerUp == true)
                {
                    powerupSelected = PowerupArray[1];
                    firstPowerUp = false;
                }
                else
                {
                    // The value runs from 0 to 99. The pick is PowerupArray[0] at 25%, [1] at 40%,
                    // [2] at 25% and [3] at 10%.
                    powerupSeed = UnityEngine.Random.Range(0, 100);
                    if ((powerupSeed >= 0) && (powerupSeed < 25))
                    {
                        powerupSelected = PowerupArray[0];
                    }
                    if ((powerupSeed >= 25) && (powerupSeed < 65))
                    {
                        powerupSelected = PowerupArray[1];
                    }
                    if ((powerupSeed >= 65) && (powerupSeed < 90))
                    {
                        powerupSelected = PowerupArray[2];
                    }
                    if ((powerupSeed >= 90) && (powerupSeed < 100))
                    {
                        powerupSelected = PowerupArray[3];
                    }
                }

                if ((isGameActive == true) && (player != null))
                {
                    Instantiate(powerupSelected, spawnPosition, transform.rotation);
                }

                // The counter resets here, so the next powerup needs another 20 kills.
                kills = 0;
            }
        }
    }

    //Destroy any leftover enemies when restarting        
    void DestroyRemainingEnemies(string tag)
    {
        // Only active objects with the tag are found. Destroy removes them at the end of the
        // current frame.
        var gameobjects = GameObject.FindGameObjectsWithTag(tag);

        foreach (var gameobject in gameobjects)
        {
            GameObject.Destroy(gameobject);
        }
    }
}

//Highscore saving system - container class
[Serializable]
class DataContainer
{
    /// <summary>
    /// The field name becomes the JSON key read back by LoadHighScore.
    /// </summary>
    public int highscore;
}
