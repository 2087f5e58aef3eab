using UnityEngine;

public class Script_PowerupP : MonoBehaviour
{
    //cached references
    [SerializeField] private Script_GameController gameController;
    //points you get for picking this up
    [SerializeField] private int points;
    [SerializeField] private AudioClip soundPowerup;
    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<Script_GameController>();
        // Set in Start, so any inspector value is overwritten and each pickup always gives 2000
        // points.
        points = 2000;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Tag_Player"))
        {
            AudioSource.PlayClipAtPoint(soundPowerup, gameObject.transform.position);
            gameController.AddPoints(points);
            Death();
        }
    }

    public void Death()
    {
        Destroy(gameObject);
    }
}
