using System;
using UnityEngine;
using Boo.Lang;
using Object = UnityEngine.Object;

[Serializable]
public partial class Flag : MonoBehaviour
{
	private Game g;
	[HideInInspector]
	public Transform tf;
	private Transform startTrans;
	private GameObject winTransObj;
	private Transform winTrans;
	[HideInInspector]
	public Car ownerCar;
	[HideInInspector]
	public bool attachedToBase;
	[HideInInspector]
	public bool attachedToCar;
	private InteractiveCloth cloth;
	private float tearFactor = 0;
	public Material defaultMaterial;
	public Material carriedMaterial;
	public GameObject trailFX;
	private float cUpForGrabs = 0;
	public virtual void updateStartPos()
	{
		this.startTrans.position = tf.position;
	}

	/// <summary>
	/// A carried flag whose collider is off becomes grabbable again after 30 seconds, announced
	/// only to the player whose enemy team matches the owner's.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if(ownerCar != (Object)null)
		{
			if(((Component)this).collider.enabled != true)
			{
				cUpForGrabs += Time.deltaTime;
				if(cUpForGrabs > 30)
				{
					((Component)this).collider.enabled = true;
					if(g.player != (Object)null)
					{
						if(ownerCar.enemyTeamName == g.player.enemyTeamName)
						{
							g.inform(ownerCar.enemyTeamName + " Flag is Up-For-Grabs!");
						}
					}
				}
			}
		}
	}

	public virtual void LateUpdate()
	{
		if(Game.arenaMode != "ctf")
			return;
		if(ownerCar)
		{
			// Follows the vehicle the owner is driving if any, otherwise the owner, offset by that
			// object's flagPos in local space.
			if((ownerCar.drivingCar != (Object)null))
			{
				tf.position = ownerCar.drivingCar.tf.position;
				tf.rotation = ownerCar.drivingCar.tf.rotation;
				tf.Translate(ownerCar.drivingCar.flagPos);
			}
			else
			{
				tf.position = ownerCar.tf.position;
				tf.rotation = ownerCar.tf.rotation;
				tf.Translate(ownerCar.flagPos);
			}
		}
		else if(attachedToCar)
		{
			drop(true);
		}
		if(cloth && cloth.isTeared)
		{
			// Resets tearFactor to zero then back, applied whenever the cloth has torn.
			cloth.tearFactor = 0;
			cloth.tearFactor = tearFactor;
		}
	}

	public virtual Transform dupTrans(Transform origTF)
	{
		// Returns a new bare object copying the pose and scale; the caller owns it.
		Transform retT = new GameObject().transform;
		retT.position = origTF.position;
		retT.rotation = origTF.rotation;
		retT.localScale = origTF.localScale;
		return retT;
	}
}
