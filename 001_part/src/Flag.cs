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
	public virtual void Awake()
	{
		g = (Game)FindObjectOfType(typeof(Game));
		tf = transform;
		// The pose the flag starts in is its home, where drop(false) returns it.
		startTrans = dupTrans(tf);
	}

	/// <summary>
	/// The car now carries the flag: LateUpdate makes it follow the car. Its collider stays off
	/// until FixedUpdate turns it back on after 30 seconds.
	/// </summary>
	public virtual void attachTo(Car car)
	{
		ownerCar = car;
		attachedToCar = true;
		attachedToBase = false;
		cUpForGrabs = 0;
		((Component)this).collider.enabled = false;
		showCarried(true);
	}

	/// <summary>
	/// A captured flag is parked at the capturing team's base (Car.captureFlag, and NetCar's replay
	/// of a capture). Its collider is on, but Car.grabFlag refuses it while attachedToBase, until the
	/// next drop.
	/// </summary>
	public virtual void attachTo(GameObject @base)
	{
		ownerCar = null;
		attachedToCar = false;
		attachedToBase = true;
		winTransObj = @base;
		winTrans = @base.transform;
		tf.position = winTrans.position;
		tf.rotation = winTrans.rotation;
		((Component)this).collider.enabled = true;
		showCarried(false);
	}

	/// <summary>
	/// Frees the flag from its car or base. inPlace (a carrier killed or leaving, the battle
	/// over) leaves it lying where it is, up for grabs; otherwise (a new round) it goes home.
	/// </summary>
	public virtual void drop(bool inPlace)
	{
		ownerCar = null;
		attachedToCar = false;
		attachedToBase = false;
		cUpForGrabs = 0;
		((Component)this).collider.enabled = true;
		if(!inPlace)
		{
			tf.position = startTrans.position;
			tf.rotation = startTrans.rotation;
		}
		showCarried(false);
	}

	private void showCarried(bool carried)
	{
		Material mat = carried ? carriedMaterial : defaultMaterial;
		if(((Component)this).renderer && mat)
			((Component)this).renderer.material = mat;
		if(trailFX)
			trailFX.SetActive(carried);
	}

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
