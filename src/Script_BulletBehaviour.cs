using UnityEngine;

/// <summary>
/// The player's shot. It travels along its local right at a steady speed and removes itself once it
/// is out of the arena. Enemies subtract its damage from their health when it hits them.
/// </summary>
public class Script_BulletBehaviour : MonoBehaviour
{
    //bullet attributes
    public int damage;
    [SerializeField] private float speed;

    //arena bounds
    [SerializeField] private float xBoundary;
    [SerializeField] private float zBoundary;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        damage = 10;
        speed = 80f;
        xBoundary = 76;
        zBoundary = 39;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * speed, Space.Self);

        //removes the bullet once it has left the arena
        if (Mathf.Abs(transform.position.x) > xBoundary || Mathf.Abs(transform.position.z) > zBoundary)
        {
            Destroy(gameObject);
        }
    }
}
