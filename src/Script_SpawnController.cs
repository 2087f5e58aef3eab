using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one wave loop at a time. ChangeSpawnDifficulty cancels the current loop and starts one at
/// the new difficulty.
/// </summary>
public class Script_SpawnController : MonoBehaviour
{
    //cached references
    [SerializeField] private ParticleSystem spawnParticles;
    [SerializeField] private Script_GameController gameController;
    [SerializeField] private GameObject[] enemyArray;
    [SerializeField] private GameObject player;

    //bounds and spawn world looations
    [SerializeField] private float xBoundary;
    [SerializeField] private float zBoundary;
    [SerializeField] private float spawnAreaRadius;
    [SerializeField] private float spawnXArea;
    [SerializeField] private float spawnZArea;
    [SerializeField] private Vector3 spawnArea;
    [SerializeField] private float spawnXPosition;
    [SerializeField] private float spawnZPosition;
    [SerializeField] private Vector3 spawnPosition;
    [SerializeField] private Quaternion spawnRotation;
    //variable to find distance to player
    [SerializeField] private Vector3 vector3ToPlayer;
    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<Script_GameController>();
        spawnParticles = transform.Find("SpawnParticles").GetComponent<ParticleSystem>();
        // Wave centres stay 10 units inside the ±76 by ±39 arena. With a radius of 3, enemies
        // spawn at least 7 units inside.
        xBoundary = 66;
        zBoundary = 29;
        spawnAreaRadius = 3;
    }

    public void ChangeSpawnDifficulty()
    {
        // This stops the running wave loop so two loops never overlap.
        StopAllCoroutines();
        // The player is looked up here, while it is active, so that wave centres keep their distance
        // from it.
        player = GameObject.Find("Player");
        StartCoroutine(SpawnEnemies(gameController.spawnDifficulty));
    }

    IEnumerator SpawnEnemies(int difficulty)
    {
        spawnParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        //calculates how long the particle effect should play based on difficulty
        var spawnParticleMain = spawnParticles.main;
        // difficulty / 2 is integer division: difficulty 3 gives 1 + 2.5 = 3.5 s. Duration can
        // only be set while the system is stopped, hence the Stop above.
        spawnParticleMain.duration = (difficulty / 2) + 2.5f;

        // isGameActive is checked only between waves, never during one.
        while (gameController.isGameActive)
        {
            spawnXArea = Random.Range(-xBoundary, xBoundary);
            spawnZArea = Random.Range(-zBoundary, zBoundary);
            spawnArea = new Vector3(spawnXArea, transform.position.y, spawnZArea);
            //calculates vector to player if the player exists
            if (player != null)
            {
                vector3ToPlayer = player.transform.position - spawnArea;
                //if the vector is small enough, it finds a new spawnArea
                if (vector3ToPlayer.magnitude <= 12)
                {
                    Debug.Log("Spawn Too Close");
                    // continue retries at once in the same frame, with no wait before a new point
                    // is picked.
                    continue;
                }
            }
            transform.position = spawnArea;
            spawnParticles.Play();
            // After a 1 s warning, a wave spawns (difficulty * 2) + 2 enemies, e.g. 6 at
            // difficulty 2. They are picked from indices 0 to difficulty - 1, so difficulty must
            // be at least 1.
            yield return new WaitForSeconds(1.0f);
            //spawns enemies based on difficulty
            for(int i = 0; i < (difficulty * 2) + 2; i++)
            {
                //picks a random enemy type
                GameObject spawnEnemy = enemyArray[Random.Range(0, difficulty)];
                spawnXPosition = Random.Range((spawnXArea - spawnAreaRadius), (spawnXArea + spawnAreaRadius));
                spawnZPosition = Random.Range((spawnZArea - spawnAreaRadius), (spawnZArea + spawnAreaRadius));
                spawnPosition = new Vector3(spawnXPosition, transform.position.y, spawnZPosition);
                // The integer Random.Range gives 0 to 358 degrees.
                spawnRotation = Quaternion.Euler(0, Random.Range(0, 359), 0);
                GameObject thisEnemy = Instantiate(spawnEnemy, spawnPosition, spawnRotation);
                //if it's a bomb, stop spawning enemies in this wave
                if (thisEnemy.CompareTag("Tag_Bomb"))
                {
                    // A bomb ends the wave early, so fewer enemies than the count may spawn.
                    break;
                }
                yield return new WaitForSeconds(0.33f);
            }
            // The gap between waves shrinks with difficulty: difficulty 5 waits 2 s.
            yield return new WaitForSeconds(7 - difficulty);
        }
    }
}
