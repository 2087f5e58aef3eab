using UnityEngine;

/// <summary>
/// Pushes a Rigidbody back toward the arena on every physics step while it is at or past ±76 on x
/// or ±39 on z.
/// </summary>
public class Script_StayWithinBoundsRb : MonoBehaviour
{
    //cached references
    [SerializeField] private float xBoundary;
    [SerializeField] private float zBoundary;

    [SerializeField] private float reboundSpeed;
    [SerializeField] private Rigidbody rb;
    

    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        xBoundary = 76;
        zBoundary = 39;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        //if it's outside of a boundary, forces the object in a way where it can get back within bounds

        if(transform.position.x >= xBoundary)
        {
            // The push turns the x velocity inward at the horizontal speed, e.g. velocity (3, 0, 4)
            // becomes (-5, 0, 4). VelocityChange ignores mass, and at a corner two pushes apply in
            // the same step.
            reboundSpeed = Mathf.Sqrt(Mathf.Pow(rb.velocity.x, 2) + Mathf.Pow(rb.velocity.z, 2));
            rb.AddForce(Vector3.left * (reboundSpeed + rb.velocity.x), ForceMode.VelocityChange);
        }

        if (transform.position.x <= -xBoundary)
        {
            reboundSpeed = Mathf.Sqrt(Mathf.Pow(rb.velocity.x, 2) + Mathf.Pow(rb.velocity.z, 2));
            rb.AddForce(Vector3.right * (reboundSpeed - rb.velocity.x), ForceMode.VelocityChange);
        }

        if (transform.position.z >= zBoundary)
        {
            reboundSpeed = Mathf.Sqrt(Mathf.Pow(rb.velocity.x, 2) + Mathf.Pow(rb.velocity.z, 2));
            rb.AddForce(Vector3.back * (reboundSpeed + rb.velocity.z), ForceMode.VelocityChange);
        }

        if (transform.position.z <= -zBoundary)
        {
            reboundSpeed = Mathf.Sqrt(Mathf.Pow(rb.velocity.x, 2) + Mathf.Pow(rb.velocity.z, 2));
            rb.AddForce(Vector3.forward * (reboundSpeed - rb.velocity.z), ForceMode.VelocityChange);
        }
    }
}
