using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Particle resource cleanup
public class Script_ParticleSystemSuicide : MonoBehaviour
{
    //Start particle self destruct sequence
    void Start()
    {
        StartCoroutine(CommitSuicide());
    }

    void Update()
    {
    }

    //Wait a sec and just commit suicide
    IEnumerator CommitSuicide()
    {
        // The one-second lifetime assumes the particle effect finishes within a second, or it gets
        // cut off.
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
