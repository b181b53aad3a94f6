/*
 * Spawns a copy of fireFX at this object, moves it onto this object every frame, and destroys both
 * the copy and this object six seconds after Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlastTire : MonoBehaviour
{
	public GameObject fireFX;
	private GameObject fireFXobj;
	
	
	public virtual IEnumerator Start() {	
		fireFXobj = (GameObject) Instantiate (fireFX, transform.position, Quaternion.Euler(-90,0,0));
		yield return new WaitForSeconds(6);
		Destroy(fireFXobj);
		Destroy(gameObject);
	}

	public virtual void Update() {
		fireFXobj.transform.position = transform.position;
	}

	public virtual void Main() {}
}
