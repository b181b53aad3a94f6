/*
 * A race-start countdown light that removes itself at Start outside race mode. The startCountdown
 * coroutine moves through red, yellow and green every countTime seconds with matching sounds, then
 * destroys the light and, a second later, the flag girl. The static cCount is shared with
 * FixedUpdate. Before the go step, FixedUpdate lowers the light to -0.8 on local y; from count 3
 * on, it slides the light along local z. startFlagGirl places the flag girl next to the player.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Stoplight : MonoBehaviour {
	private Game g;
	
	public float countTime = 2;

	public Light redLight;

	public Light yellowLight;

	public Light greenLight;
	
	public GameObject FlagGirl;
	public GameObject FlagGirlBody;
	public GameObject FlagStick;
	
    [NonSerialized]
	public static int cCount;
	
	public bool isActive = false;
	
	public bool isFlagGirlActive = false;
	
	// Our sound effects
	public AudioClip snd_ignition;
	public AudioClip snd_Count;
	public AudioClip snd_Go;
	public AudioClip snd_Gunshot;
	
	private AudioSource snd;
	
	public virtual void Awake () {
		g = (Game) GameObject.FindObjectOfType (typeof(Game));
		cCount = 0;
		if(FlagGirlBody)
		{
			// The flag girl's body and stick stay hidden until startFlagGirl.
			FlagGirlBody.SetActive(false);
			FlagStick.SetActive(false);
		}
	}
	
	public virtual void Start () {
		if(Game.multiplayerMode!="race"){
			Destroy(gameObject);
		}
	}
	
	public virtual void startFlagGirl()
	{
		isFlagGirlActive = true;
		if(FlagGirl != null)
		{
			// Finds the flag girl by object name, not through the FlagGirl field. It places her 9
			// units ahead of the player and 4 to the left, keeping her own height.
			Transform tf = GameObject.Find ("FlagGirl").transform;
			float Y = tf.position.y;
			tf.position = g.player.tf.position + g.player.tf.forward*9 -  g.player.tf.right*4;;
			tf.position = new Vector3(tf.position.x, Y, tf.position.z);
			FlagGirlBody.SetActive(true);
			FlagStick.SetActive(true);
			FlagGirl.animation.Play();
		}
	}
	
	public virtual IEnumerator startCountdown() {
		print("stoplight:startCountdown!");
		isActive = true;
		Light[] lights = new Light[]{redLight, yellowLight, greenLight};
		// All lights start off.
		foreach (Light asdf in lights) {
			asdf.gameObject.active = false;
		}
		
		// Add the audio source
		snd = (AudioSource) gameObject.AddComponent (typeof(AudioSource));	
			 
		// The increment comes after the check, so the body sees 1, 2, 3 and 4. Count 4 makes no
		// sound or light change, only a last wait, so the countdown lasts four countTime waits.
		while (cCount++ < 4) {
			// Play the appropriate sound
			if (cCount == 1)
				snd.audio.PlayOneShot(snd_ignition);
			if (cCount < 3)
				snd.audio.PlayOneShot(snd_Count);
			else if (cCount == 3) {
				snd.audio.PlayOneShot(snd_Go);
				snd.audio.PlayOneShot(snd_Gunshot);
				Game g = (Game) GameObject.FindObjectOfType (typeof(Game));
			}

			// Swap on and off our color
			 if (cCount < 4) {
				// The light index is the count minus one (1 red, 2 yellow, 3 green), and the
				// previous light is switched off.
				lights[cCount-1].gameObject.active = true;
				if (cCount > 1)
					lights[cCount-2].gameObject.active = false;
			}

			yield return new WaitForSeconds(countTime);
		}
		
		die();
	}

	public virtual void die () {
		if(FlagGirl)Destroy(FlagGirl.gameObject, 1);
		Destroy(gameObject);
	}
	
	public virtual void FixedUpdate () {
		if(!isActive) return;
		float target;
		Vector3 myPos;
		
		// From count 3 on, the light moves 0.1 along local z every physics step until destroyed.
		if(cCount>=3){
			target = transform.localPosition.z - 0.1f;
				
			myPos = transform.localPosition;
			
			myPos.z = target;
			
			transform.localPosition = myPos;
		}else{		
			// Before that, it drops 0.1 on local y every step and stops at -0.8.
			if(transform.localPosition.y<=-0.8f) return;
			
			target = transform.localPosition.y - 0.1f;
				
			myPos = transform.localPosition;
			
			myPos.y = target;
			
			transform.localPosition = myPos;
		}
	}
	
	public virtual void Main () 
	{
		
	}
}
