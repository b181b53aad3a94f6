/*
 * Each frame copies followObj's local Y plus yOffset into this object's local Y, keeping its own X
 * and Z.
 */
using UnityEngine;

public class followYpos : MonoBehaviour 
{
	public  Transform followObj;
	public  float yOffset = 0;
	private Transform tf;
	private Vector3 localPos;

	public void Start () 
	{
		tf = transform;
		localPos = tf.position;
	}

	public void Update () 
	{
		float yTrans = followObj.localPosition.y + yOffset;
		tf.localPosition = new Vector3(tf.localPosition.x, yTrans, tf.localPosition.z);	
	}
}
