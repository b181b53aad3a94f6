/*
 * Starts the assigned animation sequence once, as soon as this object starts, by calling playSeq.
 */
using UnityEngine;
using System;

[Serializable]
public class ActionSeqBegin : MonoBehaviour {
	public AnimSequence animSeq;
	
	public ActionSeqBegin () {
	}
	
	public virtual void Start () {		
		animSeq.playSeq();
	}
	
	public virtual void Update () {
	}
	
	public virtual void Main () 
	{
		
	}
}
