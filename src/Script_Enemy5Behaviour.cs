using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Enemy 5 Script. This script controls the exploding asteroid enemy, involving a flashing asteroid that when approached by the player, starts a small timer before exploding if it's not destroyed

public class Script_Enemy5Behaviour : MonoBehaviour
{
    //Enemy Attributes
    [SerializeField] private int points;
    [SerializeField] private int health;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private bool exploding;

    //Deathe Particles
    [SerializeField] private ParticleSystem[] deathParticles;

    //Bomb Damage
    [SerializeField] private GameObject bombDamage;
    
    //Game Controller
    [SerializeField] private Script_GameController gameController;

    //Enemy Movement and Player
    [SerializeField] private Script_BulletBehaviour playerBullet;
    [SerializeField] private GameObject player;
    [SerializeField] private Vector3 vector3ToPlayer;
    [SerializeField] private Script_BulletBehaviourPink playerBulletPink;

    //Enemy Appearance
    [SerializeField] private MeshRenderer renderer;
    [SerializeField] private Material[] materialsArray;

    //Audio
    [SerializeField] private AudioSource audioPlayer;
    [SerializeField] private AudioClip[] soundEnemy5Array;
    [SerializeField] private AudioClip[] soundExplosionLargeArray;

    //Startup script to play in game loop, or kill itself if the player has died
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<Script_GameController>();

        if (gameController.isGameActive == true)
        {
            player = GameObject.Find("Player");

            renderer = gameObject.GetComponent<MeshRenderer>();
            materialsArray = renderer.materials;

            // Stats are set here and not in the Inspector, so any Inspector values for these
            // fields are overwritten at spawn.
            points = 1000;
            health = 300;
            rotationSpeed = 180f;
            exploding = false;
        }
        else
        {
            // Spawning while no game is running removes the enemy at once. Death still spawns the
            // bomb, and AddKill and AddPoints ignore it because no game is active.
            Death();
        }

    }

    //Check distance to player and start timer if close enough - use higher fps independent code to move speed
    void Update()
    {
        transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);

        if (gameController.isGameActive == true)
        {
            if (player != null)
            {
                vector3ToPlayer = (player.transform.position - transform.position);
                if (vector3ToPlayer.magnitude <= 12f)
                {
                    if (exploding == false)
                    {
                        // The exploding flag is set at the same time the timer starts, so the
                        // timer starts only once even though the player stays in range on later
                        // frames.
                        StartCoroutine(ExplosionTimer());
                        exploding = true;
                    }
                }
            }
        }
        
    }

    //Check for player and player bullet collision and then call enemy death
    void OnCollisionEnter(Collision other)
    {
        // Touching the player only kills this enemy before the timer starts. Once it is counting
        // down, the bomb has to finish or be shot.
        if ((other.gameObject == player) && (exploding == false) && (gameController.isGameActive == true))
        {
            Death();
        }

        if (other.gameObject.CompareTag("Tag_Player_Bullet"))
        {
            playerBullet = other.gameObject.GetComponent<Script_BulletBehaviour>();
            health -= playerBullet.damage;

            // Health can go below zero after a large hit. Any value at or under zero counts as
            // dead.
            if (health <= 0)
            {
                Death();
            }
        }

        if (other.gameObject.CompareTag("Tag_Pink_Bullet"))
        {
            playerBulletPink = other.gameObject.GetComponent<Script_BulletBehaviourPink>();
            health -= playerBulletPink.damage;

            if (health <= 0)
            {
                Death();
            }

        }
    }

    //Explosion timer - toggles between 2 colours and grows until bomb explodes
    IEnumerator ExplosionTimer()
    {
        // The loop never runs a second pass in practice, because Death at the end of the first
        // pass destroys this object and its coroutines with it.
        while (gameController.isGameActive == true)
        {
            bool colourSwitch = true;
            audioPlayer.clip = soundEnemy5Array[Random.Range(0, soundEnemy5Array.Length)];

            // Each pass shortens the wait by 0.01 seconds, so the flashing speeds up. That gives
            // about fifteen flashes in roughly 1.2 seconds in total before the blast.
            for (float time = 0.15f; time > 0; time -= 0.01f)
            {
                rotationSpeed += 30f;

                if (colourSwitch == true)
                {
                    // Index 2 and index 0 of the renderer's own materials are used, so the mesh
                    // needs at least three material slots.
                    renderer.material = materialsArray[2];
                    // Each grow step is undone by the matching shrink on the next pass, so the
                    // scale only ever steps between the base size and 1.25 times it.
                    transform.localScale *= 1.25f;
                }
                else
                {
                    renderer.material = materialsArray[0];
                    transform.localScale /= 1.25f;
                }

                yield return new WaitForSeconds(time);
                colourSwitch = !colourSwitch;
                audioPlayer.Play();
                audioPlayer.pitch += 0.05f;
            }
            Death();
        }
    }

    //On death play sound, do damage, spawn more death particles and add points to score and kills
    public void Death()
    {
        // PlayClipAtPoint makes its own temporary source, so the sound keeps playing after this
        // object is destroyed.
        AudioSource.PlayClipAtPoint(soundExplosionLargeArray[Random.Range(0, soundExplosionLargeArray.Length)], transform.position);

        gameController.AddKill(transform.position);
        gameController.AddPoints(points);

        for (int i = 0; i < deathParticles.Length; i++)
        {
            Instantiate(deathParticles[i], transform.position, transform.rotation);
        }

        // The bomb damage object is spawned on every death, whether the enemy was shot, touched or
        // timed out.
        Instantiate(bombDamage, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
