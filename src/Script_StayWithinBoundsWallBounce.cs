/*
 * Turns an object back into the playing area when it crosses an edge at plus or minus 76 on x or
 * plus or minus 39 on z, by adding twice an angle to its yaw. A latch flag allows one turn per
 * trip outside. The first edge test that fires sets the flag, and it is cleared only once the
 * position is strictly inside all four edges again. Objects tagged as stars also reverse the spin
 * speed held on their enemy behaviour component.
 */
using UnityEngine;

public class Script_StayWithinBoundsWallBounce : MonoBehaviour
{
    //cached references
    [SerializeField] private float xBoundary;
    [SerializeField] private float zBoundary;

    [SerializeField] private bool inCollision;
    [SerializeField] private float returnAngle;

    // Start is called before the first frame update
    void Start()
    {
        xBoundary = 76;
        zBoundary = 39;
        inCollision = false;
    }

    // Update is called once per frame
    void Update()
    {
        //checks if the object is outside of a boundary, then calculates a new movement direction
        //follows the rule, angle of incidence equals angle of reflection
        if(transform.position.z >= zBoundary && inCollision == false)
        {
            // Vector3.Angle is unsigned, from 0 to 180, so the turn always adds yaw; e.g. with
            // transform.right 30 degrees away from world right, 60 degrees is added to the
            // heading.
            float returnAngle = Vector3.Angle(transform.right, Vector3.right);
            transform.eulerAngles = transform.eulerAngles + new Vector3(0, (2 * returnAngle), 0);
            // The flag is set before the remaining tests run. So at a corner only the first
            // matching edge, in the order top z, bottom z, right x, left x, turns the object, and
            // no edge turns it again until it is back inside.
            inCollision = true;

            if(gameObject.CompareTag("Tag_Star"))
            {
                Script_Enemy4Behaviour enemy4Script = gameObject.GetComponent<Script_Enemy4Behaviour>();
                // rotationSpeed is negated on every turn, so two bounces restore its original
                // sign.
                enemy4Script.rotationSpeed = -enemy4Script.rotationSpeed;
            }
        }

        if (transform.position.z <= -zBoundary && inCollision == false)
        {
            float returnAngle = Vector3.Angle(transform.right, Vector3.left);
            transform.eulerAngles = transform.eulerAngles + new Vector3(0, (2 * returnAngle), 0);
            inCollision = true;

            if (gameObject.CompareTag("Tag_Star"))
            {
                Script_Enemy4Behaviour enemy4Script = gameObject.GetComponent<Script_Enemy4Behaviour>();
                enemy4Script.rotationSpeed = -enemy4Script.rotationSpeed;
            }
        }

        if (transform.position.x >= xBoundary && inCollision == false)
        {
            float returnAngle = Vector3.Angle(transform.right, Vector3.back);
            transform.eulerAngles = transform.eulerAngles + new Vector3(0, (2 * returnAngle), 0);
            inCollision = true;

            if (gameObject.CompareTag("Tag_Star"))
            {
                Script_Enemy4Behaviour enemy4Script = gameObject.GetComponent<Script_Enemy4Behaviour>();
                enemy4Script.rotationSpeed = -enemy4Script.rotationSpeed;
            }
        }

        if (transform.position.x <= -xBoundary && inCollision == false)
        {
            float returnAngle = Vector3.Angle(transform.right, Vector3.forward);
            transform.eulerAngles = transform.eulerAngles + new Vector3(0, (2 * returnAngle), 0);
            inCollision = true;

            if (gameObject.CompareTag("Tag_Star"))
            {
                Script_Enemy4Behaviour enemy4Script = gameObject.GetComponent<Script_Enemy4Behaviour>();
                enemy4Script.rotationSpeed = -enemy4Script.rotationSpeed;
            }
        }

        // The comparisons are strict, so an object sitting exactly on an edge keeps the latch set.
        if(transform.position.z < zBoundary && transform.position.z > -zBoundary && transform.position.x < xBoundary && transform.position.x > -xBoundary)
        {
            inCollision = false;
        }
    }
}
