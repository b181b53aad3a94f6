/*
 * Puts the attached rigidbody to sleep when the object wakes.
 */
using UnityEngine;

[System.Serializable]
public class SleepRB : MonoBehaviour
{
	public virtual void Awake() {
		rigidbody.Sleep();
	}
	
public virtual void Main() {}
}
