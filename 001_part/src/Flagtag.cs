/*
 * Draws a 24-pixel icon above the flag on screen while the game is active, once the main camera is
 * 20 or more units away and the flag is in front of it.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Flagtag : MonoBehaviour
{
	private Game g;
	private Transform tf;
	private Vector2 screenPos;
	public Texture icon;
	public virtual void Awake()
	{
		g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		tf = transform;
	}

	public virtual void OnGUI()
	{
		if(g.gameActive != true)
			return;
		if(Vector3.Distance(tf.position, Camera.main.transform.position) >= 20)
		{
			if(Camera.main.transform.InverseTransformPoint(tf.position).z > 0)
			{
				screenPos = Camera.main.WorldToScreenPoint(tf.position);
				// Screen y grows upward and GUI y grows downward, hence the flip; the extra 38
				// pixels lift the icon above the flag.
				GUI.DrawTexture(new Rect(screenPos.x, Screen.height - screenPos.y - 38, 24, 24), icon);
			}
		}
	}
}
