/*
 * Draws a 22-pixel icon at this object's screen position during OnGUI while the game is active,
 * the main camera is 300 or more units away and the point lies in front of it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Basetag : MonoBehaviour
{
	private Game g;
	private Transform tf;
	private Vector2 screenPos;
	public Texture icon;
	public virtual void Awake()
	{
		g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		tf = transform;
		// Snaps to the parent's origin, then lifts the object 10 units in world space.
		tf.localPosition = new Vector3(0, 0, 0);
		Vector3 raisedPos = tf.position;
		raisedPos.y = raisedPos.y + 10;
		tf.position = raisedPos;
	}

	public virtual void OnGUI()
	{
		if(g.gameActive != true)
			return;
		if(Vector3.Distance(tf.position, Camera.main.transform.position) >= 300)
		{
			if(Camera.main.transform.InverseTransformPoint(tf.position).z > 0)
			{
				screenPos = Camera.main.WorldToScreenPoint(tf.position);
				GUI.DrawTexture(new Rect(screenPos.x, Screen.height - screenPos.y, 22, 22), icon);
			}
		}
	}
}
