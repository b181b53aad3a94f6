/*
 * Draws one segment of a boat's wake that grows and fades. setParent has to be called first, since
 * it sets tf. It sizes the segment and sets its opacity from the boat's speed and how deep the
 * boat sits, or destroys a segment that would be too small. Each physics step then grows it by
 * 0.5% and fades its alpha by 0.1%, destroying it below 0.01. The first Awake caches Game.water in
 * a field shared by all segments.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class WakeSeg : MonoBehaviour
{
	private Transform tf;

	private Car boat;

	public float scaleCoef;

	public float fadeCoef;

	[NonSerialized]
	public static GameObject water;

	public WakeSeg()
	{
		scaleCoef = 1.005f;
		fadeCoef = 0.999f;
	}

	public virtual void Awake()
	{
		if (!water)
		{
			water = ((Game)UnityEngine.Object.FindObjectOfType(typeof(Game))).water;
		}
	}

	public virtual void setParent(Car _boat)
	{
		tf = ((Component)this).transform;
		boat = _boat;
		// Base size is 3 plus speed: at 10 units/s this is 3.8, and a boat 0.5 above waterY brings
		// it down to 3.3.
		float num = 3f + boat.rb.velocity.magnitude * 0.08f;
		num += 0f - (boat.tf.position.y - boat.waterY);
		if (num < 0.1f)
		{
			UnityEngine.Object.Destroy(((Component)this).gameObject);
		}
		else if (_boat.hasFloatTires)
		{
			// Boats with float tires get a fixed size of 17 and an alpha of 0.6 instead.
			tf.localScale = new Vector3(17f, 17f, 17f);
			Color color = ((Component)this).gameObject.renderer.material.color;
			color.a = 0.6f;
			((Component)this).gameObject.renderer.material.color = color;
		}
		else
		{
			tf.localScale = new Vector3(num, num, num);
			// Alpha follows size: 3.3 gives 0.33 + 0.1 = 0.43, capped at 0.4.
			num *= 0.1f;
			num += 0.1f;
			if (num > 0.4f)
			{
				num = 0.4f;
			}
			Color color2 = ((Component)this).gameObject.renderer.material.color;
			color2.a = num;
			((Component)this).gameObject.renderer.material.color = color2;
		}
	}

	public virtual void FixedUpdate()
	{
		tf.localScale *= scaleCoef;
		float a = ((Component)this).gameObject.renderer.material.color.a * fadeCoef;
		Color color = ((Component)this).gameObject.renderer.material.color;
		color.a = a;
		((Component)this).gameObject.renderer.material.color = color;
		// An alpha of 0.4 takes about 3,690 steps of * 0.999 to fall below 0.01.
		if (!(((Component)this).gameObject.renderer.material.color.a >= 0.01f))
		{
			UnityEngine.Object.Destroy(((Component)this).gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
