/*
 * Moves the object forward at speed units per second, stopping within closeEnough of lookAt when
 * one is set. Each frame it also turns to face a point offsetY along lookAt's up axis.
 */
using UnityEngine;
using System;

[Serializable]
public class walk : MonoBehaviour {
	public float speed = 1;
	public Transform lookAt;
	public float offsetY;
	public float closeEnough = 3;
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
		if(!lookAt)
			transform.position += transform.forward*Time.deltaTime*speed;
		else if(Vector3.Distance(transform.position, lookAt.position)>closeEnough)
			transform.position += transform.forward*Time.deltaTime*speed;
		
		if(lookAt)
			transform.LookAt(lookAt.position + lookAt.up*offsetY);
	}
	
	public virtual void Main () 
	{
		
	}
}
