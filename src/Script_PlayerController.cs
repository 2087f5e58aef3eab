using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves and aims the player inside ±76 on x and ±39 on z. It also fires bullet volleys whose size
/// grows with the game controller's weaponPower.
/// </summary>
public class Script_PlayerController : MonoBehaviour
{
    //cached references
    [SerializeField] private Script_GameController gameController;
    [SerializeField] private ParticleSystem[] deathParticles;
    [SerializeField] private MeshCollider myMeshCollider;

    //offset for bullet instantiate pos
    [SerializeField] private Vector3 bulletOffset;
    //fire bullet variables
    [SerializeField] private float reloadDelay;
    [SerializeField] private bool canFire;
    //weaponCode changes for different weapons
    [SerializeField] private int weaponCode;
    //weaponArray contains different weapon default weapon as 0, bomb as 1
    [SerializeField] private GameObject[] weaponArray;

    //keyboard movement variables
    [SerializeField] private float horizontalKeyboardMovement;
    [SerializeField] private float verticalKeyboardMovement;
    //mouse/joystick movement variables
    [SerializeField] private float verticalMovement;
    [SerializeField] private float horizontalMovement;
    [SerializeField] private float horizontalAim;
    [SerializeField] private float verticalAim;
    //mouse positions and vector to mouse cursor
    [SerializeField] private Vector3 mousePositionScreen;
    [SerializeField] private Vector3 mousePositionWorld;
    [SerializeField] private Vector3 vectorToMouse;

    //player speed
    [SerializeField] private float speed;

    //variables for angle calculations
    [SerializeField] private float xBoundary;
    [SerializeField] private float zBoundary;
    [SerializeField] private float facingAngle;
    [SerializeField] private float previousFacingAngle;
    //sounds
    [SerializeField] private AudioSource audioPlayer;
    [SerializeField] private AudioClip soundPlayerBomb;
    [SerializeField] private AudioClip[] soundExplosionPlayerArray;

    /// <summary>
    /// OnEnable runs on every reactivation, so a respawned player gets speed, weapon, reload delay,
    /// position and invincibility reset here.
    /// </summary>
    void OnEnable()
    {
        //sets cached references
        gameController = GameObject.Find("GameController").GetComponent<Script_GameController>();
        myMeshCollider = gameObject.GetComponent<MeshCollider>();
        //sets starting value for variables
        speed = 35.0f;
        xBoundary = 76.0f;
        zBoundary = 39.0f;
        weaponCode = 0;
        reloadDelay = 0.05f;
        canFire = true;
        //sets player starting position
        transform.position = new Vector3(0, 3, 0);
        //gives the player a few seconds of invincibility
        StartCoroutine(Invincibility());
    }
    IEnumerator Invincibility()
    {
        // With the collider off for 3 seconds nothing can hit the player. Death deactivates the
        // object, which also stops this coroutine if it is still waiting.
        myMeshCollider.enabled = false;
        yield return new WaitForSeconds(3);
        myMeshCollider.enabled = true;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        //movement code
        verticalKeyboardMovement = Input.GetAxis("VerticalKeys");
        horizontalKeyboardMovement = Input.GetAxis("HorizontalKeys");

        verticalMovement = Input.GetAxis("Vertical");
        horizontalMovement = Input.GetAxis("Horizontal");

        horizontalAim = Input.GetAxis("AimHorizontal");
        verticalAim = Input.GetAxis("AimVertical");

        //what you can do if the game is active
        if (gameController.isGameActive)
        {
            //left mouse button fires bullets if you can fire
            if (Input.GetMouseButton(0))
            {
                // FireBullet clears canFire first, so holding the button starts at most one volley
                // at a time. Like aim firing, it does nothing while paused.
                if (canFire && !gameController.paused)
                {
                    StartCoroutine(FireBullet());
                }
            }

            //changes the cursor based on mouse input
            if(Input.GetAxis("Mouse X") == 0 && Input.GetAxis("Mouse Y") == 0)
            {
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = true;
            }

            //joystick movement
            //moves forward/back if you're inside the "box", doesn't let you exit if outside of the box
            if(verticalKeyboardMovement == 0)
            {
                if (transform.position.z < zBoundary && transform.position.z > -zBoundary)
                {
                    // At full stick this moves speed * deltaTime per frame, e.g. 35 * 0.02 = 0.7
                    // units.
                    transform.Translate(Vector3.forward * verticalMovement * Time.deltaTime * speed, Space.World);
                }
                else if (transform.position.z >= zBoundary)
                {
                    // Past the edge, input is ignored and the player is pushed back 0.1 units per
                    // frame, regardless of frame time.
                    transform.Translate(Vector3.back * 0.1f, Space.World);
                }
                else
                {
                    transform.Translate(Vector3.forward * 0.1f, Space.World);
                }
            }
            //moves left/right if you're inside the "box" and doesn't let you exit otherwise
            if (horizontalKeyboardMovement == 0)
            {
                if (transform.position.x < xBoundary && transform.position.x > -xBoundary)
                {
                    transform.Translate(Vector3.right * horizontalMovement * Time.deltaTime * speed, Space.World);
                }
                else if (transform.position.x >= xBoundary)
                {
                    transform.Translate(Vector3.left * 0.1f, Space.World);
                }
                else
                {
                    transform.Translate(Vector3.right * 0.1f, Space.World);
                }
            }

            //keyboard movement
            //moves forward/back if you're inside the "box", doesn't let you exit if outside of the box
            if(verticalMovement == 0)
            {
                if (transform.position.z < zBoundary && transform.position.z > -zBoundary)
                {
                    transform.Translate(Vector3.forward * verticalKeyboardMovement * Time.deltaTime * speed, Space.World);
                }
                else if (transform.position.z >= zBoundary)
                {
                    transform.Translate(Vector3.back * 0.1f, Space.World);
                }
                else
                {
                    transform.Translate(Vector3.forward * 0.1f, Space.World);
                }
            }
            //moves left/right if you're inside the "box" and doesn't let you exit otherwise
            if(horizontalMovement == 0)
            {
                if (transform.position.x < xBoundary && transform.position.x > -xBoundary)
                {
                    transform.Translate(Vector3.right * horizontalKeyboardMovement * Time.deltaTime * speed, Space.World);
                }
                else if (transform.position.x >= xBoundary)
                {
                    transform.Translate(Vector3.left * 0.1f, Space.World);
                }
                else
                {
                    transform.Translate(Vector3.right * 0.1f, Space.World);
                }
            }

            
        }
        //if game is active and not paused
        if (gameController.isGameActive && !gameController.paused)
        {
            //if you use joystick or arrow keys to aim, fires a bullet and calculates if you're firing based on it
            if (verticalAim != 0 || horizontalAim != 0)
            {
                // Atan2 takes the vertical value first, so aim (1, 1) gives 45 degrees.
                facingAngle = Mathf.Atan2(verticalAim, horizontalAim) * Mathf.Rad2Deg;
                transform.eulerAngles = new Vector3(0, facingAngle, 0);

                if (canFire)
                {
                    StartCoroutine(FireBullet());
                }
            }
        }

        //if the game is active and joystick input isn't being used, aim based on mouse position
        if (verticalAim == 0 && horizontalAim == 0 && verticalMovement == 0 && horizontalMovement == 0 && gameController.isGameActive && !gameController.paused)
        {
            //gets mouse position on screen
            mousePositionScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 45f);
            //calculates mouse position in world space
            mousePositionWorld = Camera.main.ScreenToWorldPoint(mousePositionScreen);
            //calculates vector from player to mouse in world space
            vectorToMouse = (mousePositionWorld - transform.position);
            //aims player model at the mouse position in world space
            facingAngle = Mathf.Atan2(vectorToMouse.z, vectorToMouse.x) * Mathf.Rad2Deg;
            // The screen point is projected 45 units from the camera. The angle is negated because
            // a positive y rotation turns clockwise seen from above, the opposite sense of Atan2.
            transform.eulerAngles = new Vector3(0, -facingAngle, 0);
            
        }
    }

    //just instantiates bullets and has a reload system
    IEnumerator FireBullet()
    {
        // canFire stays false through both halves and both waits, so one volley lasts 2 *
        // reloadDelay, which is 0.1 s at the default.
        canFire = false;
        {
            //duped code to avoid error
            Vector3 bulletPosition = transform.position - transform.forward * 1.25f;
            // The first half spawns behind the player's centre along -forward and the second half
            // spawns in front. The sound plays once per volley.
            Instantiate(weaponArray[weaponCode], bulletPosition, transform.rotation);
            audioPlayer.PlayOneShot(audioPlayer.clip, 0.25f);
            //instantiates 0-6 bullets depending on weaponPower
            if (gameController.weaponPower >= 1)
            {
                Vector3 bullet2Position = transform.position - transform.forward * 3.75f - transform.right * 2.5f;
                Instantiate(weaponArray[weaponCode], bullet2Position, transform.rotation);
            }
            // weaponPower thresholds add up: at 3 the first half spawns 1 + 1 + 2 + 3 = 7 bullets
            // and the second half spawns 1 + 1 + 1 + 3 = 6.
            if (gameController.weaponPower >= 2)
            {
                Vector3 bullet3Position = transform.position - transform.forward * 6.25f - transform.right * 5f;
                Instantiate(weaponArray[weaponCode], bullet3Position, transform.rotation);
                // This copy points 180 degrees away from the facing and spawns at the player's
                // centre.
                Instantiate(weaponArray[weaponCode], transform.position, transform.rotation * Quaternion.Euler(0, 180, 0));
            }
            if (gameController.weaponPower >= 3)
            {
                Vector3 bulletAltPosition = transform.position - transform.forward * 6.25f - transform.right * 5f;
                //instantiates each bullet with a different rotation
                Instantiate(weaponArray[weaponCode], bulletAltPosition, transform.rotation * Quaternion.Euler(0, 5, 0));
                Instantiate(weaponArray[weaponCode], bulletAltPosition, transform.rotation * Quaternion.Euler(0, 10, 0));
                Instantiate(weaponArray[weaponCode], transform.position, transform.rotation * Quaternion.Euler(0, 190, 0));
            }
        }
        yield return new WaitForSeconds(reloadDelay);
        {
            //duped code to avoid error
            Vector3 bullet2Position = transform.position + transform.forward * 1.25f;
            Instantiate(weaponArray[weaponCode], bullet2Position, transform.rotation);

            if (gameController.weaponPower >= 1)
            {
                Vector3 bullet3Position = transform.position + transform.forward * 3.75f - transform.right * 2.5f;
                Instantiate(weaponArray[weaponCode], bullet3Position, transform.rotation);
            }
            if (gameController.weaponPower >= 2)
            {
                Vector3 bullet4Position = transform.position + transform.forward * 6.25f - transform.right * 5f;
                Instantiate(weaponArray[weaponCode], bullet4Position, transform.rotation);
            }
            if (gameController.weaponPower >= 3)
            {
                Vector3 bulletAlt2Position = transform.position + transform.forward * 6.25f - transform.right * 5f;
                //instantiates each bullet with a different rotation
                Instantiate(weaponArray[weaponCode], bulletAlt2Position, transform.rotation * Quaternion.Euler(0, -5, 0));
                Instantiate(weaponArray[weaponCode], bulletAlt2Position, transform.rotation * Quaternion.Euler(0, -10, 0));
                Instantiate(weaponArray[weaponCode], transform.position, transform.rotation * Quaternion.Euler(0, -190, 0));
            }
        }
        yield return new WaitForSeconds(reloadDelay);
        canFire = true;
    }

    //fires a ring of bombs
    public void FireBomb()
    {
        // weaponArray[1] is used only inside this call. weaponCode is set back to 0 afterwards, so
        // any other weapon selection is lost.
        AudioSource.PlayClipAtPoint(soundPlayerBomb, gameObject.transform.position);
        weaponCode = 1;
        // Steps of 3 degrees from 0 to 357 give 120 bombs per ring.
        for (float i = 0; i < 360; i = (i + 3))
        {
            Instantiate(weaponArray[weaponCode], transform.position, transform.rotation * Quaternion.Euler(0, i, 0));
        }
        weaponCode = 0;
    }

    /// <summary>
    /// isGameActive is cleared first, which stops input handling and ends the spawn loop after its
    /// current wait. SetActive(false) at the end stops this object's coroutines.
    /// </summary>
    public void Death()
    {
        //ends the game and fires a ring of bombs
        gameController.isGameActive = false;
        FireBomb();

        //instantiates die particle effect
        for (int i = 0; i < deathParticles.Length; i++)
        {
            Instantiate(deathParticles[i], transform.position, transform.rotation);
        }
        // The integer Random.Range excludes its upper bound, so index 0 or 1 is picked and the
        // array needs at least two clips.
        AudioSource.PlayClipAtPoint(soundExplosionPlayerArray[Random.Range(0, 2)], gameObject.transform.position);

        //deactivates the player
        gameObject.SetActive(false);

    }
}
