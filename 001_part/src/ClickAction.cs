/*
 * Calls the assigned sequence's playSeq each time the mouse is pressed over this object's
 * collider.
 */
using UnityEngine;
using System;

[Serializable]
public class ClickAction : MonoBehaviour {
	public AnimSequence animSeq;
	
	public ClickAction () {
	}
	
	public virtual void Start () {
		
	}
	
	public virtual void Update () {
	}
	
	public virtual void OnMouseDown () {		
		animSeq.playSeq();
	}
	
	public virtual void Main () 
	{
		
	}
}
