/*
 * Switches the main camera through the cams transforms every delay seconds. The Start coroutine
 * advances the index, and Update copies that transform's position and rotation each frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class camSwap : MonoBehaviour {
	public Transform[] cams = new Transform[0];
	public float delay = 3;
	public bool loop = true;
	
	private int cCam;
	
	
	public virtual IEnumerator Start () {
		// -1 means no camera is chosen yet, so Update leaves the camera alone until the first
		// step.
		cCam=-1;
		
		for(;;){
			cCam++;
			
			// With loop off, passing the last camera resets to the first and ends the coroutine,
			// so the first camera stays in place.
			if(cCam>=cams.Length){
				cCam = 0;
				if(!loop){
					break;
				}   
			}
	    		
    		print("cCam="+(cCam+1));
	    	yield return new WaitForSeconds(delay);
		}
	}
	
	public virtual void Update () {
		if(cCam>=0){
			Camera.main.transform.position = cams[cCam].transform.position;            
			Camera.main.transform.rotation = cams[cCam].transform.rotation;
		}
	}
	
	public virtual void Main () 
	{
		
	}
}
