/*
 * Third-person chase camera for the player's vehicle, which also handles underwater fog, a
 * goal-pointing arrow, and capture-the-flag and finish shots. FixedUpdate does the normal follow:
 * each step it rebuilds distance, height, look height and lerp speed from the vehicle type,
 * adjusts them for the player's state, then eases the camera behind the target. LateUpdate runs
 * after it and overwrites the pose for loops, aimed view and cockpit view, which FixedUpdate
 * skips. Update swaps the water plane and fog when the camera crosses the water height. The
 * counter cFinishDelay is shared: FixedUpdate advances and resets it, and showEventCam waits on
 * it.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class CarCam : MonoBehaviour
{
	private Game g;
	[HideInInspector]
	public Rigidbody target;
	private Camera eventCam;
	[NonSerialized]
	public static bool insideUnderwaterTunnel = false;
	public bool isEnabled = true;
	public bool stableY = true;
	public int camVersion = 1;
	public bool flipWater = true;
	/// <summary>
	/// Number of FixedUpdate steps spent in "finish" mode before the camera swings round to the
	/// front of the car.
	/// </summary>
	private int finishDelay = 10;
	private float height = 1.0f;
	private float targetHeight = 2.0f;
	private float distance = 7.5f;
	private float speed = 0.2f;
	/// <summary>
	/// Offset along the gun's forward axis in aimed view; a negative value puts the camera behind
	/// the gun, and a quarter of its size is added as height.
	/// </summary>
	private float aimedModeDist = -3;
	public int totalPans = 3;
	public bool isUnderwater = false;
	public Transform insideCarCamT;
	[HideInInspector]
	public Transform tf;
	private float fogFar;
	private Color fogClr;
	/// <summary>
	/// Counts FixedUpdate steps spent in "flagCaptured" or "finish" mode. In ctf it is zeroed once
	/// the mode is neither "flagCaptured" nor "resetBattle".
	/// </summary>
	private int cFinishDelay;
	private float FOVzoom = 40;
	[HideInInspector]
	public string prevMode = string.Empty;
	public GameObject arrowPointer;
	private Vector3 arrowPointAtPos;
	private Quaternion waterRotOrig;
	[NonSerialized]
	public static bool viewModeCockpit = false;
	[NonSerialized]
	public static bool viewModeAimed = false;
	private Transform winningBaseT;
	[NonSerialized]
	public static Camera coolCam;
	public Transform healthBarGreenTF;
	public GameObject healthBar;
	public virtual void Awake()
	{
		tf = transform;
		// Fog settings are captured once here so that Update can restore them when the camera
		// leaves the water.
		fogFar = RenderSettings.fogEndDistance;
		fogClr = RenderSettings.fogColor;
		if(((Component)this).transform.FindChild("CoolCam"))
		{
			// Because coolCam is static, the last CarCam to wake with a CoolCam child sets it for
			// all instances.
			coolCam = (Camera)((Component)((Component)this).transform.FindChild("CoolCam")).GetComponent(typeof(Camera));
		}
		if(((Component)this).transform.FindChild("HealthBar") != (Object)null)
		{
			healthBar = ((Component)((Component)this).transform.FindChild("HealthBar")).gameObject;
			this.healthBar.SetActive(false);
		}
		if(GameObject.FindGameObjectWithTag("Player"))
		{
			target = GameObject.FindGameObjectWithTag("Player").rigidbody;
		}
		if(arrowPointer != (Object)null)
			this.arrowPointer.SetActive(false);
		if(tf.FindChild("HealthBar") != (Object)null)
		{
			healthBarGreenTF = tf.FindChild("HealthBar").FindChild("HealthGreen");
		}
	}

	public virtual IEnumerator Start()
	{
		g = (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
		if(!g)
		{
			yield break;
		}
		// The event camera stays off until showEventCam turns it on for a flag capture.
		if(tf.FindChild("eventCam") != (Object)null)
		{
			eventCam = (Camera)((Component)tf.FindChild("eventCam")).GetComponent(typeof(Camera));
			((Behaviour)eventCam).enabled = false;
		}
		// Camera.main returns a camera tagged MainCamera, so swapping the tags makes later
		// Camera.main calls, including the field-of-view changes in FixedUpdate, address the
		// CoolCam.
		if(coolCam != (Object)null)
		{
			((Component)Camera.main).tag = "Untagged";
			((Component)coolCam).tag = "MainCamera";
		}
		if(g.water != (Object)null)
		{
			// The water's rotation is saved so that Update can undo the underwater flip.
			waterRotOrig = g.water.transform.rotation;
		}
		int camPanNum = 0;
		// Steps the camera through the objects named CamPan1..CamPanN, six seconds each, for as
		// long as the mode stays "pan". With totalPans 3 the order is 1, 2, 3, 1.
		while(g.mode == "pan")
		{
			if(++camPanNum > totalPans)
			{
				camPanNum = 1;
			}
			transform.position = GameObject.Find("CamPan" + camPanNum).transform.position;
			print("CamPan:" + transform.position);
			yield return new WaitForSeconds(6);
		}
	}

	public virtual void showEventCam()
	{
		// Waits until at least two flagCaptured steps have passed, so that FixedUpdate's first
		// step has already looked up winningBaseT.
		if(cFinishDelay < 2 || (Object)winningBaseT == (Object)null || (Object)eventCam == (Object)null)
		{
			return;
		}
		((Behaviour)eventCam).enabled = true;
		// Places the camera 10 units up and back along the base's -right axis, 450 units for
		// AirWars and 100 otherwise, facing the base.
		if(Game.title == "AirWars")
		{
			((Component)eventCam).transform.position = winningBaseT.position + Vector3.up * 10 - winningBaseT.right * 450;
		}
		else
		{
			((Component)eventCam).transform.position = winningBaseT.position + Vector3.up * 10 - winningBaseT.right * 100;
		}
		((Component)eventCam).transform.LookAt(winningBaseT.position);
	}

	public virtual void LateUpdate()
	{
		if(!g || !tf || !g.player)
		{
			return;
		}
		if(g.water != (Object)null)
		{
			// Leaving the water always ends the tunnel state, so the next dive triggers the
			// underwater switch again.
			if(tf.position.y > g.water.transform.position.y)
			{
				insideUnderwaterTunnel = false;
			}
		}
		Vector3 pos;
		// LateUpdate runs after Update, so this exact point, one distance behind and one distance
		// above the target, is the pose rendered in loops.
		if(g.player.insideLoop)
		{
			pos = this.target.position - ((Component)this.target).transform.forward * this.distance + ((Component)this.target).transform.up * this.distance;
			tf.position = pos;
			tf.LookAt(this.target.position + g.player.tf.up * 10, g.player.tf.up);
		}
		Transform gunTrans;
		// Example: with aimedModeDist -8, the camera sits 2 units above and 8 units behind the
		// gun, aligned with it. Jets are excluded.
		if(CarCam.viewModeAimed && g.player.drivingCar != (Object)null && g.player.drivingCar.type != "jet")
		{
			gunTrans = g.player.drivingCar.gunTrans;
			tf.position = gunTrans.position + tf.up * Mathf.Abs(aimedModeDist / 4) + ((Component)gunTrans).transform.forward * aimedModeDist;
			tf.rotation = gunTrans.rotation;
		}
		// Runs after the aimed branch, so cockpit view wins if both flags are set.
		if(CarCam.viewModeCockpit)
		{
			tf.position = g.player.cockpitCamPos.position;
			tf.rotation = g.player.cockpitCamPos.rotation;
		}
		if(g.mode == "flagCaptured" && !string.IsNullOrEmpty(g.winningTeam))
		{
			showEventCam();
		}
	}

	public virtual void Update()
	{
		if(!g)
			return;
		if((g.player != (Object)null) && g.player.insideLoop)
		{
			Vector3 pos = this.target.position - ((Component)this.target).transform.forward * this.distance + ((Component)this.target).transform.up * this.distance;
			tf.position = Vector3.Lerp(tf.position, pos, Time.deltaTime * this.speed);
			tf.LookAt(this.target.position + g.player.tf.up * 10, g.player.tf.up);
		}
		if(g.water != (Object)null)
		{
			if(!isUnderwater)
			{
				// The camera enters the water only on the frame its height first drops below the
				// water plane.
				if(tf.position.y < g.water.transform.position.y && !insideUnderwaterTunnel)
				{
					if(flipWater)
					{
						// Turning the water plane 180° about z keeps its surface visible from
						// below; the original rotation is restored on exit.
						Quaternion waterRot = g.water.transform.rotation;
						Vector3 waterAngles = waterRot.eulerAngles;
						waterAngles.z = 180;
						waterRot.eulerAngles = waterAngles;
						g.water.transform.rotation = waterRot;
					}
					isUnderwater = true;
					// "Haunted" gets shorter, darker fog and no isUnderwater message; other titles
					// get lighter fog and send the message to this object.
					if(Game.title == "Haunted")
					{
						RenderSettings.fogEndDistance = 20;
						RenderSettings.fogColor = new Color(0.05f, 0.1f, 0.15f);
					}
					else
					{
						RenderSettings.fogEndDistance = 55;
						RenderSettings.fogColor = new Color(0.2f, 0.25f, 0.3f);
						((Component)this).gameObject.SendMessage("isUnderwater", isUnderwater);
					}
					// Returning here keeps the exit check from running in the same frame as the
					// entry.
					return;
				}
			}
			if(isUnderwater)
			{
				// On surfacing, the water rotation saved in Start and the fog saved in Awake are
				// restored.
				if(tf.position.y > g.water.transform.position.y)
				{
					g.water.transform.rotation = waterRotOrig;
					isUnderwater = false;
					RenderSettings.fogEndDistance = fogFar;
					RenderSettings.fogColor = fogClr;
					if(Game.title == "Haunted")
					{
						return;
					}
					((Component)this).gameObject.SendMessage("isUnderwater", isUnderwater);
				}
			}
		}
	}

	public virtual void FixedUpdate()
	{
		// In the Garage scene the camera only drifts toward a fixed point at rate 0.2·deltaTime,
		// and none of the game logic runs.
		if(Application.loadedLevelName == "Garage")
		{
			Vector3 camPos = new Vector3(-2, 5, -10);
			((Component)this).transform.position = Vector3.Lerp(((Component)this).transform.position, camPos, Time.deltaTime * 0.2f);
		}
		else
		{
			if(!isEnabled || !g || !g.player)
				return;
			if(Game.arenaMode == "ctf")
			{
				if(g.mode == "flagCaptured")
				{
					// Step 1 looks up the winning base once. Later steps keep counting, which is
					// what releases showEventCam.
					cFinishDelay++;
					if(cFinishDelay == 1)
					{
						winningBaseT = GameObject.Find("BaseTeam-" + g.winningTeam).transform;
					}
				}
				else if(g.mode == "resetBattle")
				{
					// Parks the camera 120 units along the base's -right axis and 30 up, facing
					// the base, and skips the chase logic.
					if(!string.IsNullOrEmpty(g.winningTeam) && (GameObject.Find("BaseTeam-" + g.winningTeam).transform != (Object)null))
					{
						tf.position = GameObject.Find("BaseTeam-" + g.winningTeam).transform.position - GameObject.Find("BaseTeam-" + g.winningTeam).transform.right * 120;
						float raisedY = tf.position.y + 30;
						Vector3 raisedPos = tf.position;
						raisedPos.y = raisedY;
						tf.position = raisedPos;
						tf.LookAt(GameObject.Find("BaseTeam-" + g.winningTeam).transform.position);
						return;
					}
				}
				else if(cFinishDelay > 0)
				{
					// Leaving the capture modes turns the event camera off and rearms the counter
					// for the next capture.
					if(eventCam != (Object)null)
					{
						((Behaviour)eventCam).enabled = false;
					}
					cFinishDelay = 0;
				}
			}
			if(!g.player.isInCar)
				return;
			if(g.player.isLockPlayerPos)
			{
				return;
			}
			if(target == (Object)null)
			{
				return;
			}
			// Race mode points at the current goal path point. In ctf the carrier points home to
			// its own base, and the others point at the enemy flag. In any other case the point
			// stays at the world origin.
			if(arrowPointer && arrowPointer.active)
			{
				Vector3 pointAtPos = default(Vector3);
				if(g.mode == "race" && Game.paths.points.length > 0)
				{
					pointAtPos = (Game.paths.points[g.player.pGoalPathNum] as Point).position;
				}
				else if(Game.arenaMode == "ctf")
				{
					if(g.player.teamName == "blue")
					{
						if(g.player.flagAttached != (Object)null)
						{
							pointAtPos = g.baseTrigBluePos;
						}
						else
						{
							pointAtPos = g.flagRed.tf.position;
						}
					}
					else if(g.player.flagAttached != (Object)null)
					{
						pointAtPos = g.baseTrigRedPos;
					}
					else
					{
						pointAtPos = g.flagBlue.tf.position;
					}
				}
				// Lerping the aim point at 10·deltaTime smooths the jump when the goal changes.
				this.arrowPointAtPos = Vector3.Lerp(this.arrowPointAtPos, pointAtPos, Time.deltaTime * 10.0f);
				this.arrowPointer.transform.LookAt(this.arrowPointAtPos);
			}
			// Jets use a fixed profile; carTypeNum 200 and up sits closer and lower. All these
			// values are rebuilt every step, so the state adjustments below never pile up.
			if(g.player.type == "jet")
			{
				speed = 15.0f;
				if(g.player.carTypeNum >= 200)
				{
					height = 5.0f;
					targetHeight = 0;
					distance = 22.0f;
				}
				else
				{
					height = 15.0f;
					targetHeight = -10.0f;
					distance = 40.0f;
				}
			}
			else
			{
				switch(g.player.carTypeNum)
				{
					case 20:
						speed = 13.0f;
						aimedModeDist = -8f * g.worldScaleCoef;
						height = 4f * g.worldScaleCoef;
						distance = 5f * g.worldScaleCoef;
						targetHeight = 1.5f * g.worldScaleCoef;
						if(camVersion == 1)
						{
							targetHeight = 0;
							// The factor is applied on top of the scaled value. With
							// worldScaleCoef 2, case 20 gives distance 5·2 = 10, then 10·1.5 = 15.
							distance *= 0.75f * g.worldScaleCoef;
						}
						break;
					case 21:
						speed = 13.0f;
						aimedModeDist = -8.0f * g.worldScaleCoef;
						height = 5.0f * g.worldScaleCoef;
						distance = 6.0f * g.worldScaleCoef;
						targetHeight = 2.0f * g.worldScaleCoef;
						if(camVersion == 1)
						{
							targetHeight = 0;
							distance *= 0.75f * g.worldScaleCoef;
						}
						break;
					case 22:
						speed = 13.0f;
						aimedModeDist = -8 * g.worldScaleCoef;
						height = 6 * g.worldScaleCoef;
						distance = 6 * g.worldScaleCoef;
						targetHeight = 2 * g.worldScaleCoef;
						if(camVersion == 1)
						{
							targetHeight = 0;
							distance *= 0.75f * g.worldScaleCoef;
						}
						break;
					case 23:
						speed = 13.0f;
						aimedModeDist = -8 * g.worldScaleCoef;
						height = 5 * g.worldScaleCoef;
						distance = 6 * g.worldScaleCoef;
						targetHeight = 2 * g.worldScaleCoef;
						if(camVersion == 1)
						{
							targetHeight = 0;
							distance *= 0.75f * g.worldScaleCoef;
						}
						break;
					case 24:
						speed = 18.0f;
						aimedModeDist = -8 * g.worldScaleCoef;
						height = 9 * g.worldScaleCoef;
						distance = 13 * g.worldScaleCoef;
						targetHeight = 2 * g.worldScaleCoef;
						if(camVersion == 1)
						{
							targetHeight = 0;
							distance *= 0.75f * g.worldScaleCoef;
						}
						break;
					case 30:
						speed = 13.0f;
						aimedModeDist = -8 * g.worldScaleCoef;
						height = 7 * g.worldScaleCoef;
						distance = 11 * g.worldScaleCoef;
						targetHeight = 2 * g.worldScaleCoef;
						if(camVersion == 1)
						{
							targetHeight = 0;
							distance *= 0.75f * g.worldScaleCoef;
						}
						break;
					case 3:
						height = 4.0f;
						distance = 14.0f;
						speed = 6.0f;
						break;
					case 4:
						height = 4.0f;
						distance = 15.0f;
						speed = 17.0f;
						break;
					case 6:
						speed = 10.0f;
						height = 6.0f;
						distance = 17.0f;
						targetHeight = 0;
						break;
					case 7:
						height = 15.0f;
						distance = 40.0f;
						targetHeight = -10.0f;
						speed = 15.0f;
						break;
					case 8:
						height = 5.0f;
						distance = 12.0f;
						targetHeight = 0;
						speed = 26.0f;
						break;
					case 9:
						height = 4.0f;
						distance = 15.0f;
						speed = 17.0f;
						break;
					case 11:
						speed = 10.0f;
						height = 8.0f;
						distance = 18.0f;
						targetHeight = -5.0f;
						break;
					case 12:
						speed = 20.0f;
						height = 6.0f;
						distance = 14.0f;
						targetHeight = 0;
						break;
					default:
						height = 5.0f;
						targetHeight = 0;
						distance = 11.0f;
						speed = 15.0f;
						break;
				}
			}
			// An inactive player gets a wide, high shot: height ×8, and for non-jets distance ×4
			// with a fixed speed of 5.
			if(!g.player.isActive)
			{
				if(g.player.type == "jet")
				{
					speed *= 0.5f;
					height *= 8;
				}
				else
				{
					distance *= 4;
					height *= 8;
					speed = 5.0f;
				}
			}
			if(isUnderwater)
			{
				speed /= 4;
			}
			// When reversing, the camera speeds up and pulls back. relativeVelocity.z −10 adds 10
			// to speed and 2 to distance.
			if(g.player.relativeVelocity.z < 0)
			{
				speed -= g.player.relativeVelocity.z;
				distance -= g.player.relativeVelocity.z * 0.2f;
			}
			// maxSpeed freezes the adjusted speed; finish mode below replaces it with 30.
			float maxSpeed = speed;
			Vector3 targetPos = default(Vector3);
			Vector3 pos = default(Vector3);
			if(target)
			{
				Vector3 heightPos = default(Vector3);
				// camVersion 1 with stableY uses world up. Without stableY it takes the height of
				// a point 10 behind the target, so the y follows the car's pitch. Other versions
				// use the car's own up axis.
				if(camVersion == 1)
				{
					if(stableY)
						targetPos = target.position + Vector3.up * height;
					else
					{
						heightPos = target.position - ((Component)target).transform.forward * 10 + Vector3.up * height;
						targetPos = target.position;
						targetPos.y = heightPos.y;
					}
				}
				else
				{
					targetPos = target.position;
					heightPos = target.position + ((Component)target).transform.up * height;
					targetPos.y = heightPos.y;
				}
				if(g.mode == "finish")
				{
					// After finishDelay steps in "finish" mode, the camera moves to a point in
					// front of the car and 5 above it, faces back, and has its pitch cleared. It
					// returns even before then, so normal following stops.
					if((cFinishDelay += 1) > finishDelay)
					{
						pos = target.position + ((Component)target).transform.forward * (distance + 3);
						pos.y = target.position.y + 5;
						maxSpeed = 30.0f;
						((Component)this).transform.position = Vector3.Lerp(((Component)this).transform.position, pos, Time.deltaTime * maxSpeed);
						((Component)this).transform.LookAt(targetPos + Vector3.up);
						Vector3 localAngles = transform.localEulerAngles;
						localAngles.x = 0;
						transform.localEulerAngles = localAngles;
					}
					return;
				}
			}
			// Aimed and cockpit views are positioned by LateUpdate, so the follow and field of
			// view are left alone.
			if(CarCam.viewModeCockpit || CarCam.viewModeAimed)
				return;
			if(g.player.type == "car")
			{
				// Field of view widens with forward speed: at z = 50, a car gets 63°, and other
				// types get 61° at 0.02.
				Camera.main.fieldOfView = 60 + g.player.relativeVelocity.z * 0.06f;
			}
			else if(g.player.type == "boat")
			{
				Camera.main.fieldOfView = 60 + g.player.relativeVelocity.z * 0.06f;
			}
			else
			{
				Camera.main.fieldOfView = 60 + g.player.relativeVelocity.z * 0.02f;
			}
			if(target)
			{
				// While the countdown shows zero, the camera holds a shot 17 units in front of the
				// car and 8 above it, looking back.
				if((g.mode == "countdown") && (Stoplight.cCount == 0))
				{
					pos = this.target.position + ((Component)this.target).transform.forward * 17 + ((Component)this.target).transform.up * 8.0f;
					tf.position = pos;
					tf.LookAt(this.target.position + g.player.tf.up * 6, Vector3.up);
				}
				else
				{
					if(camVersion == 1)
					{
						pos = this.target.position - ((Component)this.target).transform.forward * this.distance;
						if(g.player.type == "jet")
							pos.y = pos.y + height;
						else
							pos.y = targetPos.y;
					}
					else
					{
						pos = this.target.position - ((Component)this.target).transform.forward * this.distance + ((Component)this.target).transform.up * this.distance;
						pos.y = targetPos.y;
					}
					// Rescales the offset so the camera always stays exactly one distance from the
					// target. With distance 10 and offset (0, 5, −10), the result is about (0,
					// 4.47, −8.94).
					pos = this.target.position + (pos - this.target.position).normalized * this.distance;
					// In FixedUpdate deltaTime is the fixed step, so a 0.02 s step at speed 15
					// covers 30% of the gap each step.
					tf.position = Vector3.Lerp(tf.position, pos, Time.deltaTime * maxSpeed);
					if(g.player.isActive)
					{
						if(camVersion == 1)
						{
							if(stableY)
								tf.LookAt(targetPos + Vector3.up * targetHeight);
							else
								tf.LookAt(targetPos + Vector3.up * targetHeight + ((Component)this.target).transform.forward * 10.0f);
						}
						else
						{
							// camVersion 2 looks a distance ahead of the player and rolls with the
							// vehicle's up axis.
							tf.LookAt(g.player.tf.position + g.player.tf.forward * this.distance + g.player.tf.up * targetHeight, g.player.tf.up);
						}
					}
					else
					{
						if(camVersion == 1)
							tf.LookAt(g.player.tf.position);
						else
							tf.LookAt(g.player.tf.position, g.player.tf.up);
					}
				}
			}
		}
	}
}
