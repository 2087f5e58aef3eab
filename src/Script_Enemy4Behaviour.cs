using UnityEngine;

//Enemy 4 Script. This script spins the star enemy. Script_StayWithinBoundsWallBounce reverses the spin on each bounce

public class Script_Enemy4Behaviour : MonoBehaviour
{
    //Enemy Attributes
    public float rotationSpeed;

    //Startup script to set the spin
    void Start()
    {
        rotationSpeed = 180f;
    }

    //Spin at a steady rate
    void Update()
    {
        transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
    }
}
