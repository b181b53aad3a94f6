/*
 * Holds a detonator prefab field plus Game and lifeTime fields, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class heart : MonoBehaviour
{
	public GameObject detonator;
	Game g;
	float lifeTime;
	
	
	
	
public virtual void Main() {}
}
