/*
 * Starts the rigidbody asleep. On a collision with contacts, it spawns the optional effect at the
 * first contact point for two seconds and schedules its own removal if a delay is set.
 */
using UnityEngine;

[System.Serializable]
public class SleepRBuntilHit : MonoBehaviour
{
	public GameObject fx;
	public float removeAfterSecs;
	
	public virtual void Awake() {
		rigidbody.Sleep();	
	}
	
	public virtual void OnCollisionEnter(Collision col) {
		if(col.contacts.Length > 0 ) {
			if(fx != null) {
				GameObject Fx = (GameObject) Instantiate(fx,col.contacts[0].point,Quaternion.identity);
				Destroy(Fx,2);
			}
			
			if(removeAfterSecs > 0) Destroy(gameObject,removeAfterSecs);
		}
	}
	
public virtual void Main() {}
}
