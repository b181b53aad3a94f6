/*
 * Plays one named animation clip on the grandparent object as a coroutine. While it plays, Update
 * moves and turns that object at rates measured per second. When the clip ends, control passes
 * back to the parent AnimSequence, which then starts the next segment.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class AnimSeg : MonoBehaviour {
	public string _name = "";
	public float dur;
	public WrapMode wrapMode = WrapMode.Once; // = once, clampForever, loop,
	
	public Vector3 translate;
	public Vector3 rotate;
	
	private GameObject objectWithAnims;
	private AnimSequence animSeq;
	private bool isActive = false;
	
	public virtual void Awake () {
		// The segment must sit two levels below the animated object: the grandparent holds the
		// Animation and the parent holds the AnimSequence.
		objectWithAnims = transform.parent.transform.parent.gameObject;
		animSeq = (AnimSequence) transform.parent.GetComponent(typeof(AnimSequence));
	}
	
	public virtual IEnumerator  playAnim () {
		isActive = true;
		
		// A zero wrap mode (WrapMode.Default) falls back to Once.
		if(wrapMode!=0){
			objectWithAnims.animation.wrapMode = wrapMode;
		}else{
			objectWithAnims.animation.wrapMode = WrapMode.Once;
		}		
		objectWithAnims.animation.CrossFade(_name, 0.3f);
		
		// When dur is zero, it waits until the clip stops, checking every 0.1 s. Otherwise it
		// waits exactly dur seconds, whatever the clip's length.
		if(dur==0){
			while(objectWithAnims.animation.isPlaying) yield return new WaitForSeconds(0.1f);	
		}else{
			yield return new WaitForSeconds(dur);
		}
		
		isActive = false;
		// Clearing isActive first stops the motion in Update before the next segment takes over.
		animSeq.playNext();
	}
	
	
	public virtual void Update () {
		if(isActive){
			objectWithAnims.transform.Translate(translate*Time.deltaTime);
			objectWithAnims.transform.Rotate(rotate*Time.deltaTime);
		}
	}
	
	public virtual void Main () 
	{
		
	}
}
