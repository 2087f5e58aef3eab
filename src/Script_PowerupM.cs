using UnityEngine;

/// <summary>
/// Picking this up raises the score multiplier through the game controller.
/// </summary>
public class Script_PowerupM : MonoBehaviour
{
    //cached references
    [SerializeField] private Script_GameController gameController;
    [SerializeField] private AudioClip soundPowerup;
    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<Script_GameController>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Tag_Player"))
        {
            // PlayClipAtPoint uses its own temporary source, so the sound outlives this object.
            AudioSource.PlayClipAtPoint(soundPowerup, gameObject.transform.position);
            gameController.AddMultiplier();
            Death();
        }
    }

    public void Death()
    {
        Destroy(gameObject);
    }
}
