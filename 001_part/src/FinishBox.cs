/*
 * Holds up to five effect objects. Start and reset hide them, and activate, also reached through
 * finish, shows them and plays the finish clip once on this object's AudioSource when a clip is
 * set.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class FinishBox : MonoBehaviour
{
	private Game g;
	public AudioClip finishSnd;
	public bool isLanded;
	public GameObject ps1;
	public GameObject ps2;
	public GameObject ps3;
	public GameObject ps4;
	public GameObject ps5;
	private int cTiresLanded;
	public virtual void Start()
	{
		g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		reset();
	}

	public virtual void finish()
	{
		activate();
	}

	public virtual void reset()
	{
		// Each slot is optional, and unassigned slots are skipped.
		if(ps1)
			ps1.active = false;
		if(ps2)
			ps2.active = false;
		if(ps3)
			ps3.active = false;
		if(ps4)
			ps4.active = false;
		if(ps5)
			ps5.active = false;
	}

	public virtual void activate()
	{
		if(finishSnd != (Object)null)
		{
			((Component)this).audio.PlayOneShot(finishSnd);
		}
		if(ps1)
			ps1.active = true;
		if(ps2)
			ps2.active = true;
		if(ps3)
			ps3.active = true;
		if(ps4)
			ps4.active = true;
		if(ps5)
			ps5.active = true;
	}
}
