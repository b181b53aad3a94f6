/*
 * Destroys its own game object once lifespan seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class SelfDestruct : MonoBehaviour 
{
    public float lifespan = 1.0f;

    public IEnumerator Start () 
    {
        yield return new WaitForSeconds(lifespan);
        Destroy(gameObject);
    }
}
