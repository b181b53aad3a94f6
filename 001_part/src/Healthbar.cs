/*
 * Turns the object toward the main camera each frame, then -90 degrees about its local Y axis;
 * with no main camera it does not turn.
 */
using UnityEngine;

[System.Serializable]
public class Healthbar : MonoBehaviour 
{
	private Transform cam;
	private Transform tf;
	
	public float scaleCoef = 0.6f;
	
	void Start () 
	{
		tf = transform;
		if (Camera.main) {
			cam = Camera.main.transform;
		}
	}
	
	void Update () 
	{
		if (!cam) return;
		transform.LookAt (cam.position);
		transform.Rotate (new Vector3 (0, -90, 0));
	}
	
	public void Main () {}
}
