using UnityEngine;

/// <summary>
/// A launched grenade: at its first hit it becomes its explosion (ExplosionDamage), which deals
/// damage unless the grenade is another player's (isRemote).
/// </summary>
public class Projectile : MonoBehaviour
{
	public GameObject explosion;
	[HideInInspector]
	public bool isRemote = false;

	void OnCollisionEnter(Collision collision)
	{
		GameObject blast = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
		blast.GetComponent<ExplosionDamage>().isRemote = isRemote;
		Destroy(gameObject);
	}
}
