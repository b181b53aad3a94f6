using UnityEngine;
using System;

[Serializable]
public class Float : MonoBehaviour {
	private Transform tf;
	private Rigidbody rb;
	
	public virtual void Awake () {
		tf = transform;
		rb = rigidbody;
	}
	
	public virtual void FixedUpdate () {
		RaycastHit hit;
		
		// Only layer 19 is hit.
		float COL_MASK = Mathf.Pow(2, 19);
		
		// The ray starts 10 above and reaches 20, checking 10 above to 10 below.
		if (Physics.Raycast(tf.position + new Vector3(0, 10, 0), -Vector3.up, out hit, 20, (int)COL_MASK)) {
			float terrainY = hit.point.y;
			
			// Force grows with the gap to the surface, ten times it, pushing back toward it.
			float distance = (terrainY - tf.position.y) * 10;
			
			rb.AddForce(new Vector3(0, distance, 0));
			
			print(distance);
		}
	}
	
	public virtual void Main () 
	{
		
	}
}
