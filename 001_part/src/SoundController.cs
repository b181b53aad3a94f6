/*
 * Drives a vehicle's audio. init must run first: it adds looping sources for the engine layers,
 * skid, wind and water, plus three sources for crash one-shots. FixedUpdate turns velocity into a
 * 0 to 1 fraction of top speed. From that it fades wind and water, swaps the skid clip to match
 * the ground and decays skid volume; for the car type it also derives a gear and an engine pitch.
 * Skid and Crash take impact strengths and raise the skid volume or fire crash clips. The cFrame
 * count from Update limits Crash to one call per frame, and while the GearShift coroutine runs,
 * shiftingGear blocks pitch updates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class SoundController : MonoBehaviour {
	public Car car;
	/// <summary>
	/// FixedUpdate uses sources 0 to 2, so a player vehicle needs at least three clips here.
	/// </summary>
	public AudioClip[] engineReg;
	private AudioSource[] engineRegSrc;
	
	public AudioClip windClip;
	public AudioClip waterClip;
	
	public AudioClip tunnelSound;
	public float tunnelVolume = 1;
	
	public AudioClip crashSnd1;	
	public AudioClip crashSnd2;	
	public AudioClip crashSnd3;	
	public AudioClip crashSnd4;	
	public AudioClip crashSnd5;	
	public AudioClip crashSnd6;	
	public AudioClip crashSnd7;	
	public AudioClip crashSnd8;	
	public AudioClip crashSnd9;	
	
	public AudioClip skidSound_Street;
	public AudioClip skidSound_Dirt;
	public AudioClip skidSound_Snow;
	public float skidVol = 1;
	
	private AudioSource TankAudio;
	private AudioSource DAudio;
	private AudioSource EAudio;
	private AudioSource FAudio;
	private AudioSource KAudio;
	private AudioSource LAudio;
	
	
	private AudioSource windAudio;
	private AudioSource waterAudio;
	private AudioSource skidAudio;
	
	private AudioSource carAudio;
	private AudioSource carAudio2;
	private AudioSource carAudio3;
	
	private float carMaxSpeed = 55;	
	
	private float gearShiftTime = 0.1f;
	private bool shiftingGear;	
	private int gearShiftsStarted;
	
	private int crashesStarted;
	private float crashTime = .2f;
	
	private int oneShotLimit = 6;
	
	private float idleFadeStartSpeed = 3;
	private float idleFadeStopSpeed = 10;
	/// <summary>
	/// init recomputes this as stop minus start, 10 - 3 = 7.
	/// </summary>
	private float idleFadeSpeedDiff = 7;
	
	private float speedFadeStartSpeed;
	private float speedFadeStopSpeed = 8;
	/// <summary>
	/// speedFadeStartSpeed defaults to 0, so init sets this to 8 - 0 = 8.
	/// </summary>
	private float speedFadeSpeedDiff = 8;
	
	private bool soundsSet;
	
	private float inputFactor;		
	private int gear;	
	
	private int topGear = 6;
	
	/// <summary>
	/// These are the start and end pitches of each gear band. The pitch code lerps from a band's
	/// low value to its high value by the progress within the gear.
	/// </summary>
	private float idlePitch = 1f;
	private float startPitch = .85f;
	
	private float lowPitch = 1.17f;
	private float medPitch = 1.25f;
	
	private float highPitchFirst = 1.65f;
	private float highPitchSecond = 1.76f;
	private float highPitchThird = 1.8f;
	private float highPitchFourth = 1.86f;
	
	private float shiftPitch = 1.44f;
	
	private float prevPitchFactor;			
	
	private Game g;
	
	public float engineVol = 0.5f;
	public float windVolume = 0.2f;
	
	
	public virtual void init () {
		// In the scene named Garage, the component removes itself and builds no sources.
		if(Application.loadedLevelName == "Garage") {
			Destroy(this);
			return;
		}
		
		g = (Game) GameObject.FindObjectOfType(typeof (Game));
		
		// Engine layers and skid audio are built only for the car, tank and jet types, and the
		// engine layers only for the player.
		if((car.type == "car")||(car.type=="tank")||(car.type=="jet")){
			if(car.isPlayer){
				engineRegSrc = new AudioSource[engineReg.Length];
				int i=0;
				foreach(AudioClip clip in engineReg){
					AudioSource newAudio = (AudioSource) gameObject.AddComponent (typeof(AudioSource));
					newAudio.loop = true;
					newAudio.clip = clip;
					// Each layer starts playing at zero volume, so later code can crossfade by
					// volume alone without restarting clips.
					newAudio.volume = 0;    
					newAudio.Play();  
					engineRegSrc[i] = newAudio;
					i++;
				}
			}
			
			skidAudio = (AudioSource) gameObject.AddComponent (typeof(AudioSource));
			skidAudio.loop = true;  
				
			// setSkidAudio writes to skidAudio, so it has to run after that source is added.
			setSkidAudio(g.groundType);
		}
		
		if(car.isPlayer){
			if(windClip!=null){				
				windAudio = (AudioSource) gameObject.AddComponent (typeof(AudioSource));
				windAudio.loop = true;
				windAudio.clip = windClip;
				windAudio.volume = windVolume;
				windAudio.Play();  
			}
			
			if(waterClip!=null){
				waterAudio = (AudioSource) gameObject.AddComponent (typeof(AudioSource));
				waterAudio.loop = true;
				waterAudio.clip = waterClip;
				waterAudio.volume = 1;
				waterAudio.Play();  
			}
		}
		
		// These sources are built for every type. FixedUpdate and Crash check carAudio to know
		// that init has run.
		carAudio = (AudioSource) gameObject.AddComponent (typeof(AudioSource));
		carAudio2 = (AudioSource) gameObject.AddComponent (typeof(AudioSource));		
		carAudio3 = (AudioSource) gameObject.AddComponent (typeof(AudioSource));
		
		idleFadeSpeedDiff = idleFadeStopSpeed - idleFadeStartSpeed;		
		speedFadeSpeedDiff = speedFadeStopSpeed - speedFadeStartSpeed;		
	}
	
	public virtual void setSkidAudio(string groundType){
		// Stores the ground type so FixedUpdate can spot changes. An unknown type keeps the
		// previous clip. In every case the clip restarts at zero volume.
		curGroundType = groundType;
		
		switch(groundType){
		case "street":
			skidAudio.clip = skidSound_Street;
			break;
		case "dirt":
			skidAudio.clip = skidSound_Dirt;
			break;
		case "Mud":
			skidAudio.clip = skidSound_Dirt;
			break;
		case "snow":
			skidAudio.clip = skidSound_Snow;
			break;
		}
		
		skidAudio.volume = 0;
		skidAudio.Play();  
	}
	
	public virtual void FixedUpdate () {
		if(!carAudio){
			return;
		}
		
		float curSpeed = car.rb.velocity.magnitude;    
		// This is speed as a 0 to 1 fraction of car.topSpeed; for example, 20 of 40 gives 0.5. The
		// *2 below brings wind and water to full volume at half of top speed.
		float scaledSpeed = Mathf.Clamp01(curSpeed / car.topSpeed);	                                     
		
		if(windAudio!=null){
			windAudio.volume = Mathf.Lerp(0, windVolume, scaledSpeed*2);
		}
		
		if(waterAudio!=null){
			if(car.isOnWater!=0){
				waterAudio.volume = Mathf.Lerp(0, 1, scaledSpeed*2);
			}else{
				// Off water, the water volume is 0.
				waterAudio.volume = Mathf.Lerp(0, 1, 0);
			}
		}
		
		if(skidAudio){
			// Going offroad switches to the dirt clip, and coming back restores the level's ground
			// clip. Each switch restarts the clip at zero volume.
			if(car.isOffroad&&curGroundType!="dirt"){				
				setSkidAudio("dirt");
			}else
			if(!car.isOffroad&&curGroundType!=g.groundType){				
				setSkidAudio(g.groundType);
			}
			// Cuts skid volume by 10% every physics step, so it fades out unless Skid keeps
			// raising it.
			skidAudio.volume *= 0.9f;
		}
		
		// The gear and pitch logic below runs only for the car type.
		if(car.type != "car"){
			return;  
		}
		
		if(shiftingGear){//If I am shifting gears, none of the below occurring
			return; 
		}
		
		// Sinerp eases speed onto 0 to topGear. For example, scaledSpeed 0.5 gives sin(π/4) ≈
		// 0.707, times 6 ≈ 4.24: gear 4 with a fraction of 0.24.
		float pitchFactor = Sinerp(0, topGear, scaledSpeed);
		
		int curGear = (int) pitchFactor;
		
		// Below full throttle, the gear is forced to 0, so the whole value is kept (4.24 stays
		// 4.24) and the later Lerp calls clamp it to 1.
		if(car.throttle<1){
			curGear = 0;	
		}
		
		pitchFactor -= curGear;
		
		float range = pitchFactor;
		
		// Adds a throttle boost. At throttle 0.5 or more the fraction doubles, for example 0.24
		// becomes 0.48.
		pitchFactor += range*Mathf.Clamp01(car.throttle*2);
		         
		// On a gear change, the GearShift coroutine starts with last step's fraction and the old
		// gear, and this step's pitch update is skipped. The new gear is stored at once.
		if(curGear != gear){
			if(curGear > gear){
				StartCoroutine(GearShift(prevPitchFactor, pitchFactor, gear, true)); 
			}else{
				StartCoroutine(GearShift(prevPitchFactor, pitchFactor, gear, false));                                
			}
			
			gear = curGear;
		}else{	
			float newPitch = 0;
			
			if(gear==0){
				newPitch = Mathf.Lerp(idlePitch, highPitchFirst, pitchFactor);
			}else if(gear==1){
				newPitch = Mathf.Lerp(startPitch, highPitchSecond, pitchFactor);
			}else if(gear==2){
				newPitch = Mathf.Lerp(lowPitch, highPitchThird, pitchFactor);
			}else{
				newPitch = Mathf.Lerp(medPitch, highPitchFourth, pitchFactor);
			}
			
			// Blends the gear curve at 40% with twice the speed fraction, for example 1.5*0.4 +
			// 0.5*2 = 1.6.
			SetPitch((newPitch*0.4f)+scaledSpeed*2);
		}
		
		if (engineRegSrc!=null) {
			// The first layer fades out and the second fades in as speed rises. The third rises
			// from 0.3 of top speed: scaledSpeed 0.8 gives (0.5)*2 = 1 times engineVol.
			engineRegSrc[0].volume = (1-scaledSpeed)*0.5f*engineVol;	
			engineRegSrc[1].volume = scaledSpeed*0.5f*engineVol;	
			engineRegSrc[2].volume = ((scaledSpeed-0.3f)*2)*engineVol;	
			engineRegSrc[2].pitch = engineRegSrc[1].pitch;
		}
		
		if(windAudio!=null){
			windAudio.pitch = 0.5f+scaledSpeed*2;			
		}
		
		if(waterAudio!=null){
			waterAudio.pitch = 0.5f+scaledSpeed*2;			
		}
		
		// Kept for the next GearShift call.
		prevPitchFactor = pitchFactor;
	}
	
	int cFrame;
	public virtual void Update () {
		// Frame count that Crash compares to ignore repeated calls within one frame.
		cFrame++;
	}
	
	int prevCrashFrame;
	
	public string curGroundType = "";
	
	public virtual float Coserp (float start, float end, float value){
		// Ease-in: t = 1 - cos(value·π/2), so a value of 0.5 gives about 0.29.
		return Mathf.Lerp(start, end, 1.0f - Mathf.Cos(value * Mathf.PI * 0.5f));
	}
	
	public virtual float Sinerp (float start, float end, float value){
		// Ease-out: t = sin(value·π/2), which rises fast at first, so 0.5 gives about 0.71.
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}     
	
	public virtual void SetPitch (float pitch){
		// Returns at once when no engine layers were built, as for vehicles that aren't the
		// player.
		if(engineRegSrc==null) return;
		
		int i=0;
		foreach(AudioSource asrc in engineRegSrc){
			if(i>=0)
			asrc.pitch = pitch;
			i++;
		}
	}
	
	public virtual void SetVolume (float pitch){
		float vol = Mathf.Lerp(0, 1, (pitch - startPitch) / (highPitchSecond - startPitch));
	}
	
	public virtual IEnumerator GearShift (float oldPitchFactor, float newPitchFactor, int gear, bool shiftUp){
		// Holds shiftingGear for gearShiftTime (0.1 s), which stops FixedUpdate from updating
		// pitch and layer volumes. An upshift ramps the fraction from its old value to 0; a
		// downshift ramps it from 0 to 1 toward shiftPitch.
		shiftingGear = true;
		float timer = 0;
		float pitchFactor = 0;
		
		float newPitch = 0;
		
		if(shiftUp){
			while(timer < gearShiftTime){
				pitchFactor = Mathf.Lerp(oldPitchFactor, 0, timer/gearShiftTime);   
				
				if(gear==0){
					newPitch = Mathf.Lerp(lowPitch, highPitchFirst, pitchFactor);
				}else{
					newPitch = Mathf.Lerp(lowPitch, highPitchSecond, pitchFactor);
				}
				SetVolume(newPitch);                           
				timer += Time.deltaTime;
				yield return null;
			}
		}else{
			while(timer < gearShiftTime){
				pitchFactor = Mathf.Lerp(0, 1, timer/gearShiftTime);                        
				newPitch = Mathf.Lerp(lowPitch, shiftPitch, pitchFactor);                        
				SetVolume(newPitch);                          
				timer += Time.deltaTime;
				yield return null;
			}
		}
		
		shiftingGear = false;
	}
	
	public virtual void Skid (float vol){		
		// Only the player reacts. A strength scaled by skidVol below 0.1 is ignored. Otherwise the
		// volume becomes half the scaled strength, capped at 1, and FixedUpdate then fades it.
		if(!car.isPlayer){
			return;
		}
		
		vol*=skidVol;
		
		if(vol<0.1f) return;
		
		if(!skidAudio){
			return;
		}
		
		if(vol==0){	//Note: it will never equal 0, always >0. But it will get close.
			skidAudio.volume *= 0.98f;
		}else{
			skidAudio.volume = Mathf.Clamp01(vol*0.5f);	
		}
	}
	
	public virtual void Crash (double v){ 
		
		if(!carAudio){
			return;
		}
		
		// Only the first crash call in a frame plays sounds.
		if(prevCrashFrame == cFrame) return;
		
		// The halved strength picks clips from overlapping bands, so one hit can play several. For
		// example, 1.08 halves to 0.54, which plays crashSnd7 and crashSnd8. Inputs below 0.44
		// play nothing.
		v*=0.5f;
		
		if(v>=0.22f && v<0.25f)carAudio.PlayOneShot(crashSnd1, 1.0f);
		if(v>=0.24f && v<0.27f)carAudio2.PlayOneShot(crashSnd2, 1.0f);
		if(v>=0.26f && v<0.31f)carAudio3.PlayOneShot(crashSnd3, 1.0f);
		
		if(v>=0.30f && v<0.38f)carAudio.PlayOneShot(crashSnd4, 1.0f);
		if(v>=0.35f && v<0.43f)carAudio2.PlayOneShot(crashSnd5, 1.0f);
		if(v>=0.40f && v<0.50f)carAudio3.PlayOneShot(crashSnd6, 1.0f);
		
		if(v>=0.50f && v<0.60f)carAudio.PlayOneShot(crashSnd7, 1.0f);
		if(v>=0.54f)carAudio2.PlayOneShot(crashSnd8, 1.0f);
		if(v>=0.58f)carAudio3.PlayOneShot(crashSnd9, 1.0f);
		
		prevCrashFrame = cFrame;
	}
	
	public virtual bool OneShotLimitReached () {
		// True when the two counters together are more than oneShotLimit (6).
		return crashesStarted + gearShiftsStarted > oneShotLimit;
	}
	
	public virtual void Main () 
	{
		
	}
}
