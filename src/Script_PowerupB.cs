using UnityEngine;

/// <summary>
/// Picking this up fires the player's bomb ring from the player's position instead of changing a
/// stat.
/// </summary>
public class Script_PowerupB : MonoBehaviour
{
    //cached references
    [SerializeField] private Script_PlayerController playerController;
    [SerializeField] private AudioClip soundPowerup;
    // Start is called before the first frame update
    void Start()
    {
        playerController = GameObject.Find("Player").GetComponent<Script_PlayerController>();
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
            playerController.FireBomb();
            Death();
        }
    }

    public void Death()
    {
        Destroy(gameObject);
    }
}
