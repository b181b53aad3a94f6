/*
 * Gives the attached rigidbody one push and one spin at start. With a random flag set, each axis
 * is drawn between minus and plus its set value. Without a rigidbody nothing happens.
 */
using UnityEngine;

public class AddForce : MonoBehaviour {
	public Vector3 Force;
	public bool RandomForce;
	public Vector3 TurqueForce;
	public bool RandomTurque;
	// Use this for initialization
	void Start () {
		if (!rigidbody) return;
		if (RandomForce) Force = new Vector3 (Random.Range(-Force.x,Force.x),Random.Range(-Force.y,Force.y),Random.Range(-Force.z,Force.z));
		rigidbody.AddForce (Force);
		if (RandomTurque) TurqueForce = new Vector3 (Random.Range(-TurqueForce.x,TurqueForce.x),Random.Range(-TurqueForce.y,TurqueForce.y),Random.Range(-TurqueForce.z,TurqueForce.z));
		rigidbody.AddTorque (TurqueForce);
	}
	

}
