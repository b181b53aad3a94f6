/*
 * Holds a position and rotation pair as a serializable value.
 */
using UnityEngine;

[System.Serializable]
public class Point {

	public Vector3 position;
	public Quaternion rotation;
	
	public Point(Vector3 _pos, Quaternion _rot){
		position = Vector3.zero;
		position = _pos; rotation = _rot;
	}
}
