using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Enemy 6 Script. This script controls the laser sniper variant enemy, involving constant repositioning away from the player and frequent ranged attacks. The enemy is small and hard to see

public class Script_Enemy6Behaviour : MonoBehaviour
{
    //Enemy Attributes
    [SerializeField] private int points;
    [SerializeField] private float health;

    //Enemy Movement and Player Bullets
    [SerializeField] private float speed;
    [SerializeField] private float reloadDelay;
    [SerializeField] private float facingAngleAccuracy;
    [SerializeField] private float facingAngleRaw;
    [SerializeField] private float facingAngleRandomised;
    [SerializeField] private Vector3 vector3ToPlayer;
    [SerializeField] private Quaternion bulletSpawnRotation;
    [SerializeField] private GameObject enemyBullet;
    [SerializeField] private GameObject player;
    [SerializeField] private Script_PlayerController playerController;
    [SerializeField] private Script_BulletBehaviour playerBullet;
    [SerializeField] private Script_BulletBehaviourPink playerBulletPink;

    //Deathe Particles
    [SerializeField] private ParticleSystem[] deathParticles;

    //Game Controller
    [SerializeField] private Script_GameController gameController;

    //Audio
    [SerializeField] private AudioSource audioPlayer;
    [SerializeField] private AudioClip[] soundEnemy6Array;
    [SerializeField] private AudioClip[] soundExplosionSmallArray;


    //Startup script to play in game loop, by getting player and gamecontroller
    void Start()
    {
        player = GameObject.Find("Player");

        if (player != null)
        {
            playerController = player.GetComponent<Script_PlayerController>();
        }

        gameController = GameObject.Find("GameController").GetComponent<Script_GameController>();


        points = 500;
        // Health here is a float, but bullet damage is subtracted the same way as for the
        // integer-health enemies.
        health = 30f;
        speed = 25;
        reloadDelay = 2f;
        facingAngleAccuracy = 25f;

        StartCoroutine(FireAtPlayer());
    }

    //Translate right in local space
    void Update()
    {
        if (gameController.isGameActive == true)
        {
            // Moving along local right at a steady speed keeps the enemy drifting, and it stops
            // while no game is active.
            transform.Translate(Vector3.right * Time.deltaTime * speed, Space.Self);
        }
        
    }

    //Spawn Laser Bullets - Facing angle accuracy is changed to improve game
    IEnumerator FireAtPlayer()
    {
        while (gameController.isGameActive == true)
        {
            // The delay comes before the first shot, so a newly spawned enemy waits two seconds
            // before it fires.
            yield return new WaitForSeconds(reloadDelay);

            // With no player to aim at, the shot is skipped and the loop waits again.
            if (player == null)
            {
                continue;
            }

            vector3ToPlayer = (player.transform.position - transform.position).normalized;
            // Atan2 works on the x and z plane, so height differences are ignored. Example: a
            // player straight along +z gives 90 degrees.
            facingAngleRaw = Mathf.Atan2(vector3ToPlayer.z, vector3ToPlayer.x) * Mathf.Rad2Deg;
            // The shot can land anywhere within plus or minus 25 degrees of the true bearing, so
            // with the defaults the spread is 50 degrees wide.
            facingAngleRandomised = Random.Range(facingAngleRaw - facingAngleAccuracy, facingAngleRaw + facingAngleAccuracy);
            // The angle is negated because Atan2 measures counter-clockwise from +x, while a Y
            // rotation in Unity turns clockwise when seen from above.
            bulletSpawnRotation = Quaternion.Euler(0, -facingAngleRandomised, 0);

            Instantiate(enemyBullet, transform.position, bulletSpawnRotation);
            audioPlayer.clip = soundEnemy6Array[Random.Range(0, soundEnemy6Array.Length)];
            audioPlayer.Play();
        }
        
    }

    //On player collision, subtract lives and kill the enemy. Also kills enemy if hit by player bullets or bombs
    private void OnCollisionEnter(Collision collision)
    {
        // Here the enemy kills the player and takes a life before it dies itself, which is unlike
        // the bomb enemy.
        if ((collision.gameObject == player) && (gameController.isGameActive == true))
        {
            playerController.Death();
            gameController.SubtractLives();
            Death();
        }

        if (collision.gameObject.CompareTag("Tag_Player_Bullet"))
        {
            playerBullet = collision.gameObject.GetComponent<Script_BulletBehaviour>();
            health -= playerBullet.damage;

            if (health <= 0)
            {
                Death();
            }
        }

        if (collision.gameObject.CompareTag("Tag_Pink_Bullet"))
        {
            playerBulletPink = collision.gameObject.GetComponent<Script_BulletBehaviourPink>();
            health -= playerBulletPink.damage;

            if (health <= 0)
            {
                Death();
            }

        }

        if (collision.gameObject.CompareTag("Tag_Explosion"))
        {
            Death();
        }
    }

    //On death play sound, set sound position, add points and kills, and make small explosion
    public void Death()
    {
        AudioSource.PlayClipAtPoint(soundExplosionSmallArray[Random.Range(0, soundExplosionSmallArray.Length)], transform.position);

        gameController.AddKill(transform.position);
        gameController.AddPoints(points);

        for (int i = 0; i < deathParticles.Length; i++)
        {
            Instantiate(deathParticles[i], transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }
}
