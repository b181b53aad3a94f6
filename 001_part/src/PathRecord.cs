/*
 * Each time the object moves more than 20 units from the last recorded point, records its position
 * and rotation and marks the spot with a collider-less sphere. When the P key is released, logs
 * all points as lines of code text. It also slows the player's car by 1 percent every physics
 * step.
 */
using System.Collections.Generic;
using UnityEngine;

//recording track path so it can be replay again
[System.Serializable]
public class PathRecord : MonoBehaviour 
{
	private Transform Obj;
	private int SepDist = 20;
	
	public List<Point> points = new List<Point>();
	private Point prevPoint;

	private Game g;
	
	public void Start () 
	{
		print ("START PATH RECORD");
		g = (Game)FindObjectOfType(typeof(Game));

		Obj = transform;
		prevPoint = new Point (Obj.transform.position, Obj.transform.rotation);
	}

	public void FixedUpdate()
	{
		// This acts on g.player, not on the object being recorded.
		g.player.rb.velocity = g.player.rb.velocity * (0.99f);
	}
	
	public void Update () 
	{
		//Sparse XYZ path data sets every 20 meters
		var d = (Obj.transform.position-prevPoint.position).magnitude;
			
		if (d > SepDist) 
		{
			points.Add (new Point (Obj.transform.position, Obj.transform.rotation));	
			prevPoint = new Point (Obj.transform.position, Obj.transform.rotation);	
		
			//debug - visual markers!	
			var msphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			msphere.GetComponent<Collider>().enabled = false;
			msphere.transform.position = Obj.transform.position;
		}
		
		if (Input.GetKeyUp ("p")) 
		{
			var s = string.Empty;
			foreach (Point p in points) {
				s = s +  "points.Push(new Point( Vector3" + p.position + ", Quaternion" + p.rotation  + "));\n"; 
			}
			Debug.Log(s);
		}
	}
	
	public void Main () {}
}
