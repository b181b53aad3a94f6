using UnityEngine;

/// <summary>
/// Moves this object by v every physics step, so speed is v per FixedUpdate tick rather than per
/// second, and it is framerate independent.
/// </summary>
public class movePos : MonoBehaviour 
{
	Transform tf;
	public Vector3 v;
	
	float c; //counter
	// Use this for initialization
	void Start () 
	{
		tf = transform;
	}
	
	void FixedUpdate ()
	{
		tf.Translate(v);		
	}
}
