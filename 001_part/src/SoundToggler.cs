/*
 * Holds only a public fadeTime, 1 by default, and no behaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundToggler : MonoBehaviour
{
	public float fadeTime;

	public SoundToggler()
	{
		fadeTime = 1f;
	}

	public virtual void Main()
	{
	}
}
