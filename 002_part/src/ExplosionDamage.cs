/*
 * Applies one-time area damage and push when spawned, plays a short particle burst, then removes
 * itself.
 */
using UnityEngine;
using System.Collections;

public class ExplosionDamage : MonoBehaviour 
{
	public float explosionRadius        = 5.0f;
	public float explosionPower         = 10.0f;
	
	// Publicized from ApplyDamageExplosion.cs
	public float explosionDamage        = 100.0f;
	public float explosionTimeout       = 2.0f;
	
	private GameObject player1;
	[HideInInspector]
	public bool isRemote = false;
	
	IEnumerator Start ()
	{
		Vector3 explosionPosition = transform.position;
		Collider[] colliders      = Physics.OverlapSphere (explosionPosition, explosionRadius);
		
		foreach (Collider hit in colliders)
		{
			Vector3 closestPoint = hit.ClosestPointOnBounds (explosionPosition);
			float distance       = Vector3.Distance (closestPoint, explosionPosition);
			// Damage falls off linearly from the collider's nearest bounds point: 2.5 units away
			// in a 5-unit radius with 100 damage gives 50, and 5 or more gives 0.
			float hitPoints      = 1.0f - Mathf.Clamp01 (distance / explosionRadius);
			hitPoints           *= explosionDamage;
			
			// Remote explosions skip damage but still push rigidbodies below.
			if (isRemote == false)
			{
				hit.SendMessageUpwards ("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		colliders = Physics.OverlapSphere (explosionPosition, explosionRadius);
		
		foreach (Collider hit in colliders)
		{
			if (hit.rigidbody)
			{
				hit.rigidbody.AddExplosionForce (explosionPower, explosionPosition, explosionRadius, 3.0f);
			}
		}
		
		if (particleEmitter)
		{
			particleEmitter.emit = true;
			yield return new WaitForSeconds (0.5f);
			particleEmitter.emit = false;
		}
		
		// With an emitter present, this countdown starts only after the half-second emission wait.
		Destroy (gameObject, explosionTimeout);
	}
}
