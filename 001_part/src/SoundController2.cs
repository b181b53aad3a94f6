/*
 * Drives a Car's audio: engine loops, wind, skid, tunnel and crash sounds. Nothing runs until init
 * is called. In the Garage level init removes this component; elsewhere it adds AudioSources
 * according to car.type, car.isPlayer and which clips are assigned. Each physics step FixedUpdate
 * scales volumes by the car's share of its top speed and sets the K engine pitch. A GearShift
 * coroutine, while running, sets shiftingGear, and that stops FixedUpdate from changing the pitch.
 * Skid and Crash are called with intensities and play the skid loop and crash one-shots.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SoundController2 : MonoBehaviour
{
	public float tunnelVolume;

	public Car car;

	public AudioClip K;

	private float KVolume;

	public AudioClip T;

	private float TVolume;

	public AudioClip wind;

	private float windVolume;

	public AudioClip tunnelSound;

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

	private AudioSource TankAudio;

	private AudioSource KAudio;

	private AudioSource tunnelAudio;

	private AudioSource windAudio;

	private AudioSource skidAudio;

	private AudioSource carAudio;

	private AudioSource carAudio2;

	private AudioSource carAudio3;

	private float carMaxSpeed = 55f;

	private float gearShiftTime = 0.1f;

	private bool shiftingGear;

	private int gearShiftsStarted;

	private int crashesStarted;

	private float crashTime = 0.2f;

	private int oneShotLimit = 6;

	private float idleFadeStartSpeed = 3f;

	private float idleFadeStopSpeed = 10f;

	private float idleFadeSpeedDiff = 7f;

	private float speedFadeStartSpeed;

	private float speedFadeStopSpeed = 8f;

	private float speedFadeSpeedDiff = 8f;

	private bool soundsSet;

	private float inputFactor;

	private int gear;

	private int topGear = 6;

	private float idlePitch = 0.7f;

	private float startPitch = 0.85f;

	private float lowPitch = 1.17f;

	private float medPitch = 1.25f;

	private float highPitchFirst = 1.65f;

	private float highPitchSecond = 1.76f;

	private float highPitchThird = 1.8f;

	private float highPitchFourth = 1.86f;

	private float shiftPitch = 1.44f;

	private float prevPitchFactor;

	private Game g;

	public SoundController2()
	{
		KVolume = 0.3f;
		TVolume = 0.8f;
		windVolume = 0.2f;
		tunnelVolume = 1f;
	}

	public virtual void init()
	{
		// Only this component is removed, so carAudio stays null and FixedUpdate and Crash do
		// nothing.
		if (Application.loadedLevelName == "Garage")
		{
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
			print(RuntimeServices.op_Addition("SoundController:init()  car.type==", car.type));
			if (car.type == "car" || car.type == "tank" || car.type == "jet")
			{
				if ((bool)T)
				{
					TankAudio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
					TankAudio.loop = true;
					TankAudio.clip = T;
					TankAudio.volume = TVolume;
					TankAudio.Play();
				}
				if ((bool)K)
				{
					KAudio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
					KAudio.loop = true;
					KAudio.clip = K;
					KAudio.volume = KVolume;
					KAudio.Play();
				}
				// The tunnel source gets its clip and volume but is not started here.
				tunnelAudio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
				tunnelAudio.loop = true;
				tunnelAudio.playOnAwake = false;
				tunnelAudio.clip = tunnelSound;
				tunnelAudio.volume = tunnelVolume;
				skidAudio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
				skidAudio.loop = true;
				// Ground types other than the four listed leave skidAudio with no clip.
				string text = g.groundType;
				if (text == "street")
				{
					skidAudio.clip = skidSound_Street;
				}
				else if (text == "dirt")
				{
					skidAudio.clip = skidSound_Dirt;
				}
				else if (text == "Mud")
				{
					skidAudio.clip = skidSound_Dirt;
				}
				else if (text == "snow")
				{
					skidAudio.clip = skidSound_Snow;
				}
				// The skid loop starts silent; Skid raises the volume and FixedUpdate lets it
				// fade.
				skidAudio.volume = 0f;
				skidAudio.Play();
			}
			if (car.isPlayer)
			{
				windAudio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
				windAudio.loop = true;
				windAudio.clip = wind;
				windAudio.volume = windVolume;
				windAudio.Play();
			}
			// Three sources let up to three crash clips sound at once in Crash.
			carAudio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
			carAudio2 = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
			carAudio3 = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
			// With the defaults this gives 10 - 3 = 7 and 8 - 0 = 8.
			idleFadeSpeedDiff = idleFadeStopSpeed - idleFadeStartSpeed;
			speedFadeSpeedDiff = speedFadeStopSpeed - speedFadeStartSpeed;
		}
	}

	public virtual void FixedUpdate()
	{
		// carAudio is set only at the end of init, so it marks that init has run.
		if (!carAudio)
		{
			return;
		}
		float num = car.rb.velocity.magnitude;
		// Speed as a share of top speed: 20 against a topSpeed of 40 gives 0.5, and anything above
		// top speed gives 1.
		float num2 = Mathf.Clamp01(num / car.topSpeed);
		if (windAudio != null)
		{
			// Wind reaches its full windVolume at half of top speed: 0.5 * 2 = 1, giving 0.2.
			windAudio.volume = Mathf.Lerp(0f, windVolume, num2 * 2f);
		}
		if ((bool)skidAudio)
		{
			// Loses 10% per step unless Skid sets it again.
			skidAudio.volume *= 0.9f;
		}
		// When the T clip plays, only its volume follows speed and the engine pitch logic below is
		// skipped.
		if ((bool)TankAudio)
		{
			TankAudio.volume = Mathf.Lerp(0f, TVolume, num2);
			return;
		}
		if (car.type != "car")
		{
			return;
		}
		if (!KAudio)
		{
			print("WARNING:  (Abort) you must update the audio clips when changing a car.isPlayer=true !");
			return;
		}
		KAudio.volume = Mathf.Lerp(0f, KVolume, num2);
		if (car.cFreezeMode != 0)
		{
			if ((bool)TankAudio)
			{
				TankAudio.volume = 0f;
			}
			if ((bool)KAudio)
			{
				KAudio.volume = 0f;
			}
			return;
		}
		if (shiftingGear)
		{
			return;
		}
		// Sinerp maps the speed share onto 0..6 gears. At a share of 0.5, sin(π/4) gives 4.24;
		// minus 3 this is 1.24. That becomes 0.37 + 0.87 = 1.24 when throttle is 0.5 or more, and
		// 0.37 with no throttle.
		float num3 = Sinerp(0f, topGear, num2);
		int num4 = 3;
		num3 -= (float)num4;
		float value = num3;
		num3 *= 0.3f;
		num3 += value * 0.7f * Mathf.Clamp01(car.throttle * 2f);
		// gear starts at 0 and num4 is 3, so the first step runs an upshift and later steps take
		// the else branch.
		if (num4 != gear)
		{
			if (num4 > gear)
			{
				StartCoroutine(GearShift(prevPitchFactor, num3, gear, true));
			}
			else
			{
				StartCoroutine(GearShift(prevPitchFactor, num3, gear, false));
			}
			gear = num4;
		}
		else
		{
			// Pitch rises with speed: a share of 0.5 gives 3.
			float pitch = 1f + num2 * 4f;
			SetPitch(pitch);
			SetVolume(0.2f);
		}
		prevPitchFactor = num3;
	}

	public virtual float Coserp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, 1f - Mathf.Cos(value * (float)Math.PI * (1f / 2f)));
	}

	public virtual float Sinerp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(value * (float)Math.PI * (1f / 2f)));
	}

	public virtual void SetPitch(float pitch)
	{
		KAudio.pitch = pitch;
	}

	public virtual void SetVolume(float pitch)
	{
		// The pitch is mapped between startPitch and highPitchSecond. Lerp clamps, so the 0.2
		// passed from FixedUpdate gives 0 and a volume of KVolume * 0.89 = 0.267. That is scaled
		// by 0.8 plus 0.2 times the throttle, then by 3: about 0.8 at full throttle.
		float num = Mathf.Lerp(0f, 1f, (pitch - startPitch) / (highPitchSecond - startPitch));
		float num2 = Mathf.Lerp(KVolume * 0.89f, KVolume, num);
		KAudio.volume = num2 * 0.8f + num2 * 0.2f * Mathf.Clamp01(car.throttle);
		KAudio.volume *= 3f;
	}

	/// <summary>
	/// Runs per frame, not per physics step, for gearShiftTime seconds. An upshift slides the pitch
	/// from where oldPitchFactor puts it down to lowPitch. A downshift raises it from lowPitch 1.17
	/// to shiftPitch 1.44. The gear parameter hides the field of the same name.
	/// </summary>
	public virtual System.Collections.IEnumerator GearShift(float oldPitchFactor, float newPitchFactor, int gear, bool shiftUp)
	{
		shiftingGear = true;
		float timer = 0f;
		float pitchFactor = 0f;
		float newPitch = 0f;
		if (shiftUp)
		{
			while (timer < gearShiftTime)
			{
				pitchFactor = Mathf.Lerp(oldPitchFactor, 0f, timer / gearShiftTime);
				if (gear == 0)
				{
					newPitch = Mathf.Lerp(lowPitch, highPitchFirst, pitchFactor);
				}
				else
				{
					newPitch = Mathf.Lerp(lowPitch, highPitchSecond, pitchFactor);
				}
				SetPitch(newPitch);
				SetVolume(newPitch);
				timer += Time.deltaTime;
				yield return null;
			}
		}
		else
		{
			while (timer < gearShiftTime)
			{
				pitchFactor = Mathf.Lerp(0f, 1f, timer / gearShiftTime);
				newPitch = Mathf.Lerp(lowPitch, shiftPitch, pitchFactor);
				SetPitch(newPitch);
				SetVolume(newPitch);
				timer += Time.deltaTime;
				yield return null;
			}
		}
		shiftingGear = false;
	}

	/// <summary>
	/// Only the player car skids audibly: 0 lets the sound fade by 2% per call, and any other value
	/// sets the volume to half of it, clamped, so 1.2 gives 0.6.
	/// </summary>
	public virtual void Skid(float vol)
	{
		if (car.isPlayer && (bool)skidAudio)
		{
			if (vol == 0f)
			{
				skidAudio.volume *= 0.98f;
			}
			else
			{
				skidAudio.volume = Mathf.Clamp01(vol * 0.5f);
			}
		}
	}

	public virtual void Crash(double v)
	{
		if (!carAudio)
		{
			print("SoundController:WARNING: no carAudio attached!");
			return;
		}
		// After scaling, the ranges below overlap and can start several clips. An impact of 0.8
		// becomes 0.56, which plays crashSnd7 and crashSnd8. Anything under about 0.314 becomes
		// less than 0.22 and plays nothing.
		v *= 0.7f;
		if (!(v < 0.22f) && !(v >= 0.25f))
		{
			carAudio.PlayOneShot(crashSnd1);
		}
		if (!(v < 0.24f) && !(v >= 0.27f))
		{
			carAudio2.PlayOneShot(crashSnd2);
		}
		if (!(v < 0.26f) && !(v >= 0.31f))
		{
			carAudio3.PlayOneShot(crashSnd3);
		}
		if (!(v < 0.3f) && !(v >= 0.38f))
		{
			carAudio.PlayOneShot(crashSnd4);
		}
		if (!(v < 0.35f) && !(v >= 0.43f))
		{
			carAudio2.PlayOneShot(crashSnd5);
		}
		if (!(v < 0.4f) && !(v >= 0.5f))
		{
			carAudio3.PlayOneShot(crashSnd6);
		}
		if (!(v < 0.5f) && !(v >= 0.6f))
		{
			carAudio.PlayOneShot(crashSnd7);
		}
		if (!(v < 0.54f))
		{
			carAudio2.PlayOneShot(crashSnd8);
		}
		if (!(v < 0.58f))
		{
			carAudio3.PlayOneShot(crashSnd9);
		}
	}

	public virtual bool OneShotLimitReached()
	{
		// True only when the two counters add up to more than 6, that is at 7.
		return crashesStarted + gearShiftsStarted > oneShotLimit;
	}

	public virtual void Main()
	{
	}
}
