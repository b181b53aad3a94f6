/*
 * Toggles a Light with the G key, playing the on/off clip from the required AudioSource on each
 * toggle; Start applies the initial turnOn state.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Flashlight : MonoBehaviour
{
	public bool turnOn;
	public Light flashLight;
	public AudioClip OnOffAudio;
	
	void Start()
	{
		if (turnOn == true)
		{
			flashLight.enabled = true;
		}
		else
		{
			flashLight.enabled = false;
		}
	}
	
	void Update ()
	{	
		if(Input.GetKeyDown(KeyCode.G))
		{
			turnOn = !turnOn;
			flashLightOnOff();
		}
	}
	
	void flashLightOnOff()
	{
		audio.clip = OnOffAudio;
		audio.Play();
		
		if (turnOn == true)
		{
			flashLight.enabled = true;
		}
		else
		{
			flashLight.enabled = false;
		}
	}
}
