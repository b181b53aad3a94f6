/*
 * Simulates and presents one vehicle (car, tank, jet, boat or infantry) on a Unity Rigidbody.
 * Awake and init cache child objects, build wheel colliders and a gear table, and place the
 * vehicle. Update reads keyboard or path-following AI input and runs the turbo, self-reset, stuck,
 * flip, drowning and respawn-countdown logic; FixedUpdate turns that state into forces, buoyancy,
 * steering and camera-distance detail swaps. Health changes flow through addHealth, which forwards
 * damage, sizes the health bars and calls explode; Update's cGotoCheckpoint timer later calls
 * revive and gotoCheckpoint. Fields such as throttle, steer, turboActive, wheelsOnGround,
 * isOnWater and cFreezeMode are written in one phase and read in the next, so init must run before
 * the per-frame methods touch carWheels, rb and the gear arrays.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Behaviour branches on the type string and on carTypeNum, where values above zero take the
/// wheeled-vehicle paths for drag, debris, visibility and engine setup; most public fields are
/// tuning values read by the per-frame methods below.
/// </summary>
[System.Serializable]
public class Car : MonoBehaviour {

	// PUBLIC attributes ---------------------------------------

    private float aeroFactor;
	/// <summary>
	/// Scales how strongly CalculateAerodynamicEffect pulls the velocity toward the nose; the blend
	/// per second is aeroFactor times forward speed times this value.
	/// </summary>
	private float aerodynamicEffect = 0.02f;
	private float zeroLiftSpeed = 1f;  		// The speed above which lift starts to take effect.
	private float lift = 0.002f; 			// The amount of lift.
	/// <summary>
	/// Multiplies the combined thrust and lift force in CalculateJetForces before it reaches the
	/// Rigidbody.
	/// </summary>
	public float jetLiftCoef = 1000f;    // the scale of the jet's overall capabilty to lift itself off the ground.
    /// <summary>
    /// Loop index for UpdateWheelGraphics: reset to -1 and incremented per wheel so the first wheel
    /// is 0; it is cast to int to index skidmarkTime and stops tanks after their second wheel.
    /// </summary>
    public float wheelCount;
    /// <summary>
    /// Set by the first assignUpgrades call, so later calls only log a warning instead of stacking
    /// upgrades a second time.
    /// </summary>
    private bool uAssigned;
    /// <summary>
    /// Scene-wide Game object found in Awake or init; modes, coefficients, the player reference and
    /// the camera are all read through it.
    /// </summary>
    private Game g;
    [HideInInspector]
    public bool isAdmin;
	/// <summary>
	/// Vehicle this object currently sits in: init points a non-pickup wheeled car at itself,
	/// insertPlayer points the entering player at this car, and addHealth forwards damage to it
	/// when it is another object.
	/// </summary>
	public Car drivingCar;
	public bool isPlayer;
	public bool isEnemy;
	public bool isPickUp;
	public bool isDebug; 
	public string type = "car"; //right now: am only supporting : 'car' , 'tank', 'jet'
    public string carName = string.Empty;
	/// <summary>
	/// Also acts as a switch: values above 0 enable wheeled setup, explosion debris and visibility
	/// handling, and the value 4 lowers the roll limit in init.
	/// </summary>
	public int carTypeNum = 1; //for selecting which car in synth shop: 1,2,3  (just used to decide petween Car1Intro, Car 2Intro and Car3Into 
	public int netID;
	public bool canGrabFlag = true;
    public bool isThrustAlwaysOn;
    public bool hasFloatTires;
	public float floatTirePushY = 30;
	public float wheelIsOnWaterYpos = 2;
	public float floatTireYoffset; //stops flickering when floatTires return true/false constantly
    public int xpEarnedForDeath = 50;
    public bool jumpEnabled = true;
	public bool turboEnabled = true;
	public bool headlightsEnabled = true;
	public float topSpeed = 120;
	public float jetSpeedRot = 2;
	public float throttleCoef = 2;
	/// <summary>
	/// Turbo juice lost per second while turbo is active; with 30 a full tank of 100 lasts about
	/// 3.3 seconds, and super turbo burns four times this rate in total.
	/// </summary>
	public float turboJuiceBurnRate = 30;
	/// <summary>
	/// Turbo juice regained per second while turbo is off; with 5 an empty tank refills in 20
	/// seconds, and each turbo-recharge upgrade level adds one.
	/// </summary>
	public float turboJuiceRechargeRate = 5;	
	public float turboThrottleCoef = 1.5f;
	public float waterFrictCoef = .98f;
	/// <summary>
	/// Lowered only by shield upgrades (floor 0.5) and read in LateUpdate, where 0.5 / armorCoef is
	/// added to the health bar's depth.
	/// </summary>
	public float armorCoef = 1;
	public float healthRegenRate = 1;
    public float extraGrav;
	public float wakeSprayXCoef = 1.2f;
	public float waterDmg = 30;
	public bool canSwim;
	public float pJumpForce = 30;

    // GUNS *****************
    public float gun_rocket_firePower = 200f;
	public int gun_rocket_fireRate = 32;
	public float gun_cannon_firePower = 250f;
	public float gun_cannon_fireRate = 70;
    /// <summary>
    /// Template collider: SetupWheel copies its spring, mass, radius, center, suspension distance
    /// and both friction curves into a new collider for every wheel.
    /// </summary>
    public WheelCollider wheelCollider;//The wheel collider that will act as a suspension for the wheel visual.
    public float skidSidewaysCoef = 0.0005f;//: handles skiding when going fast around corners
    public float skidSidewaysOffroadCoef = 0.001f;
    /// <summary>
    /// Baseline sideways stiffness copied from the template; UpdateWheelGraphics lowers the first
    /// wheel's stiffness from this value as speed rises.
    /// </summary>
    private float sidewaysStiffness = 0.5f;
    public float skidmarkWidth = 1;// adjusts the width of the skidmark meshes placed under your wheels when skidding

    /// <summary>
    /// Also multiplied by g.carHandlingCoef in init, caps the steering turn rate, and sets the
    /// visual front-wheel angle as steer × handlingCoef × 20 degrees.
    /// </summary>
    public float handlingCoef = 2;// : how quickly the car can change direction relative to its speed
    public Vector3 flagPos = new Vector3(-0.2407185f, 1.113588f, 1.941305f); //odd position, but failry standard for cars

	[HideInInspector]
	public Transform cockpitCamPos;

    private float turnSpeed;
	public GameObject driverMesh;
	[HideInInspector]
	public GameObject avatar;
	[HideInInspector]
	public Transform gunTrans;
	public MeshRenderer[] colorRenderers;
	public SkinnedMeshRenderer colorSkinnedRenderer;  
	private bool dbMode;
	private bool inShowroom;
	/// <summary>
	/// AI throttle scale: starts at 0.35, is raised by setID, and is reduced in Update by how
	/// sharply the bot has to turn.
	/// </summary>
	private float enemySpeedCoef = 0.35f;
	/// <summary>
	/// Multiplies the normalised AI bearing (-1..1) into a steer value, so a target 45 degrees to
	/// the right (0.25) gives 1.25.
	/// </summary>
	private float enemySteerCoef = 5;
	/// <summary>
	/// How much a sharp AI turn subtracts: throttleCoef = enemySpeedCoef - |turn × 1.2|.
	/// </summary>
	private float enemySlowTurnsCoef = 1.2f;
	[HideInInspector]
	public bool enemyIsFinished;
	/// <summary>
	/// Strength of the self-righting torque in ApplySteering, which acts against the vertical tilt
	/// of the nose and of the right side.
	/// </summary>
	private float pUprightSpringCoef = 8;
    public int surfaceIndex; //Type of terrain/surface the wheels are on
    /// <summary>
    /// Lap counter starting at 1; newLap increments it and a racer finishes once it exceeds
    /// g.totalLaps.
    /// </summary>
    public int pCurLap = 1;
	/// <summary>
	/// Index of the path point the vehicle is currently nearest, maintained by updatePathPos
	/// through getPathNum.
	/// </summary>
	public int pCurPathNum;
	/// <summary>
	/// Forward point changes counted this lap; the finish box needs more than half of the points
	/// (multi-lap) or 80 percent (single lap), and stuck detection waits until it passes 3.
	/// </summary>
	public int pcPathsMetCurLap;
	[HideInInspector]
	public int pGoalPathNum = 5;
	private bool pFinished;
	public float topMph;
	[HideInInspector]
	public int turboMeterZ = 7; 											// +z of meterweapons.position
	/// <summary>
	/// Turbo fuel from 0 to 100: turbo can only start above 20, super turbo stops below 20, and
	/// revive and the speed decal refill it.
	/// </summary>
	private float turboJuice = 100;
	public bool muTurboActive;
	private GameObject healthBar;
	private Transform healthBarGreenTF;
	public float health = 100;
	/// <summary>
	/// Frames left to show the floating health bar; LateUpdate counts it down and hides the bar at
	/// zero.
	/// </summary>
	private int cShowHealth;
	/// <summary>
	/// Seconds until a destroyed vehicle revives; explode sets it to g.respawnDelay and Update
	/// counts it down while the vehicle is inactive or hidden.
	/// </summary>
	private float cGotoCheckpoint;
	[HideInInspector]
	public float cHideMe;
	[HideInInspector]
	public bool isActive = true;
    /// <summary>
    /// Consecutive Update frames spent more than 4 units below waterY; the value 1 marks the frame
    /// of entry, which plays the splash.
    /// </summary>
    private int isUnderWater;
    public bool isOffroad;
    [HideInInspector]
    public int isOnWater;
    private bool isHoveringLake;
    private float hoveringLakeY;
    private int maxDistToTrack = Game.maxDistToTrack;
    
	public AudioClip snd_Splash;
	public AudioClip snd_Explode;
	public AudioClip snd_Jump;
	public AudioClip snd_Boost;
	public AudioClip snd_ThrustPowerdown;
	public AudioClip snd_Ignition;
	private AudioSource snd;
	private AudioSource sndBoost;
	public GameObject fx_explode;
	public Rigidbody BlastTire;
	public GameObject[] blastObjs;
	public float blastObjRndForce = 1000;
	/// <summary>
	/// Wheel visuals, replaced in init by the four wheel objects in FL, FR, BL, BR order; explode
	/// spawns one BlastTire per entry.
	/// </summary>
	private System.Object[] Wheels = new System.Object[] { };
	public GameObject fx_splash;
	public GameObject fx_spark;
	public GameObject fx_collide1;
	public GameObject WheelFL;//The wheel visual. need to rotate it.
	public GameObject WheelFR;//
	public GameObject WheelBL;//
	public GameObject WheelBR;//
	public Light TailLightL;
	public Light TailLightR;
	public Light[] TurboDustLights;
	/// <summary>
	/// Set to 50 by jump and decremented once per FixedUpdate, so it blocks the next jump for 50
	/// physics steps.
	/// </summary>
	private int cJumpLock; 													// How long to skip the jump check.
    [HideInInspector]
    public Rigidbody rb;
    [HideInInspector]
    public Vector3 relativeVelocity = Vector3.zero; //Local space velocity.
    [HideInInspector]
    public Transform tf; //local transform for this car
    [HideInInspector]
    public Vector3 aimPos; //turret position. 
    public GameObject TurboDust;
    [HideInInspector]
    public float suspensionRange; // adjusts acceleration and tilt of chassis: the distance allowed between the wheel visual and its physical wheel collider for suspension equilibrium
    [HideInInspector]
    public float wheelGraphicPosLerpCoef = .1f;
    private float maxAngVel = 2;//: the limit of how fast your car can topple/roll
    public int maxAng = 45;
    public float brakeCoef = 0.5f;//: the percentage of regular engine power the brakes have (higher numbers will cause the car to stop more quickly
    public Vector3 dragMultiplier = new Vector3(2, 5, 1);
    [HideInInspector]
    public float throttle; //player input ( move with arrows or WASD )
    [HideInInspector]
    public float steer; //player input  ( move with arrows or WASD )
    [HideInInspector]
    public bool handbrake;
    [HideInInspector]
    public bool pressingTurbo; //player input
    [HideInInspector]
    public bool turboActive;
	public Transform centerOfMass;//You can change the center of mass of your Rigidbody here, the center of mass is defaulted at the middle of the car
    public Transform[] frontWheels; //Front right and left wheel, will apply steering only to those wheels
    public Transform[] rearWheels; //Rear right and left wheel, will apply torque only to those wheels
    private CarWheel[] carWheels; // will hold the physical mechainical data from the wheel colliders.
    [HideInInspector]
    public int wheelsOnGround;
    //sub-variables
    private WheelFrictionCurve wfc;
    /// "numberOfGears" refers to how many subdivisions you want between 0 and topSpeed for the engine curve.
	public int numberOfGears = 5;
	private float resetTime = 2;//: this the number of seconds that car will wait before flipping itself back over
	/// <summary>
	/// Seconds spent upside down with no wheel grounded; Update calls FlipCar once it exceeds
	/// resetTime.
	/// </summary>
	private float resetTimer;
	/// <summary>
	/// Engine power ceiling per gear built by SetupGears as each gear speed squared times a ratio;
	/// CalculateEnginePower clamps currentEnginePower between neighbouring entries.
	/// </summary>
	private float[] engineForceValues;
	private float[] gearSpeeds; //really these are speed values representing each gear 
	/// <summary>
	/// Index into engineForceValues and gearSpeeds used by CalculateEnginePower and GetGearState.
	/// </summary>
	private int currentGear;
	/// <summary>
	/// Force per unit of mass that ApplyThrottle pushes with; it rises with matching throttle,
	/// falls when released or reversed, and FlipCar zeroes it.
	/// </summary>
	private float currentEnginePower;
	public float handbrakeXDragFactor = 0.5f; 

    public float initialDragMultiplierX = 10;
	private float handbrakeTime;
	private float handbrakeTimer = 1;
	//tire skidmarks, will apply to every wheel
	public GameObject splash_Tire_FX;
	public Skidmarks skidmarks_Snow;
	public Skidmarks skidmarks_Dirt;
	public Skidmarks skidmarks_Street;
	private Skidmarks skidmarks;
    private ParticleEmitter skidSmoke;
    public int skidThresh = 20;
	public int skidmarksThresh = 15;
	[HideInInspector]
	public float[] skidmarkTime;
	[HideInInspector]
	public SoundController sound;
	[HideInInspector]
	public bool canSteer;
    private bool canDrive;
    private bool isFloating;
    private bool superTurboActive;
    [HideInInspector]
    public int cFreezeMode;

    private float wallFrictCoef = 0.98f;
    /// <summary>
    /// Frames with throttle held but speed under 3; more than 30 in a row triggers resetToTrack.
    /// </summary>
    private int cStuckframes;
    [HideInInspector]
    public Transform startTrans;
	public WakeSeg wakeSeg;
	private GameObject wakeSprayL;
	private GameObject wakeSprayR;
	private GameObject wakeSprayLB;
	private GameObject wakeSprayRB;
	[HideInInspector]
	public float waterY;
    /// <summary>
    /// Where the last wake segment was spawned; a new one appears once the vehicle is farther than
    /// about 3 × worldScaleCoef plus a random 1 to 3 units from here.
    /// </summary>
    private Vector3 prevWakeSegPos = Vector3.zero;
    public int rocketDmg = 25;
	[HideInInspector]
	public string teamName = string.Empty;
	[HideInInspector]
	public string enemyTeamName = string.Empty;
	[HideInInspector]
	public Flag flagAttached;
	[HideInInspector]
	public bool killedHoldingFlag;
	public string nameID = "Guest";
	public string nickname = "Unnamed";
	public bool isNetEnemy;
	public int enemyID;
	public int curXPLevel;
	[HideInInspector]
	public bool reported;
	[HideInInspector]
	public bool isInFront;
	[HideInInspector]
	public float distToCam;
	[HideInInspector]
	public bool optimized;
	[HideInInspector]
	public Vector2 screenPos;
    private Transform proxyVis;
	private Transform carVis;
	[HideInInspector]
	public Transform cockpit;
	private Transform gunVis;
	public GameObject[] hideOnDeathObjs;
	[HideInInspector]
	public CarCam carCam;
	private GameObject prevRespawnObj;
	private float prevSuicideTime;
	/// <summary>
	/// Seconds left in a self-reset started by the reset key; FixedUpdate drains one health per
	/// step while it runs and calls selfDestruct once it passes zero.
	/// </summary>
	private float cCommitingSuicide;
	[HideInInspector]
	public float timeOfLastActivity;
	[HideInInspector]
	public int xpEarned;
	[HideInInspector]
	public int flagsWon;
	[HideInInspector]
	public int killsWon;
	[HideInInspector]
	public bool addedMyHonorPoints;
	[HideInInspector]
	public int curXP;
	[HideInInspector]
	public int curLevel;
	[HideInInspector]
	public bool isInCar;
	[HideInInspector]
	public float secsSinceKilled = 100; //start at 100 because need a spawn safe thing.
	[HideInInspector]
	public float fallDamageProtection = 100;
	[HideInInspector]
	public float damageICaused;
	[HideInInspector]
	public float damageICausedSinceCapture;
	[HideInInspector]
	public int rankWon;
	[HideInInspector]
	public double rankWonElapsedTime;
	[HideInInspector]
	public bool countdownFreeroamActive;
	[HideInInspector]
	public Transform startposT;
	[HideInInspector]
	public Nametag nametag;
	[HideInInspector]
	public bool isLockPlayerPos;
	[HideInInspector]
	//hackNotGood 
	public bool isRaceBot;
	//hack for hacky bots  
	[HideInInspector]
	public bool isBot;
	[HideInInspector]
	public bool insideLoop;
    private float originalDrag;
    private Vector3 startRBpos = Vector3.zero;
    private bool insideAllowCutting;
    [HideInInspector]
    public float damageUpgrade;
    [HideInInspector]
    public float rechargeUpgrade;
    public float jetAimYoffset = 35;
    [HideInInspector]
    public float timeOfLastShowFire;
    [HideInInspector]
    public float jetThrottle;
    [HideInInspector]
    public float altitude;
    [HideInInspector]
    public Transform spawnPos; //Transform
    
	public Car driver;
	/// <summary>
	/// Read from the Healthbar component; LateUpdate multiplies camera distance by it, so the
	/// floating bar grows with distance.
	/// </summary>
	private float healthBarScaleCoef;

	public void  Awake ()
	{
		// Game is looked up only if not already set, so a reference assigned before Awake is kept.
		if (g == null) g = (Game) FindObjectOfType(typeof(Game));
		teamName = "neutral";
		tf = transform;
        rb = (Rigidbody) GetComponent(typeof(Rigidbody));
        gunTrans = tf.FindChild("gun");
		if (tf.FindChild("MTAvatar") != null)avatar = tf.FindChild("MTAvatar").gameObject;
		// Showroom scenes skip collision damage, freeze horizontal motion in Update, and get init
		// called immediately below.
		inShowroom = (Application.loadedLevelName == "Garage" || Application.loadedLevelName == "Profile");
		
		// Flag carrying depends on the vehicle type: cars and jets follow the Game settings, every
		// other type may carry flags.
		if (type == "car")
			canGrabFlag = g.carsCanGrabFlag;
		else if (type == "jet")
			canGrabFlag = g.jetsCanGrabFlag;
		else	
			canGrabFlag = true;	
		
		// A scene object named dbcarpos switches on debug placement, which initPos then uses
		// instead of normal spawns.
		if (GameObject.Find("dbcarpos"))
			dbMode = true;
		if (tf.Find("Nametag"))
			nametag = (Nametag) tf.Find("Nametag").GetComponent(typeof(Nametag));
		
		// Sized from the front and rear wheel lists before init fills it; the tank branch of init
		// writes four entries, so tank prefabs need at least four wheels listed across frontWheels
		// and rearWheels.
		carWheels = new CarWheel[frontWheels.Length + rearWheels.Length];
		// Only debug cars, pickups and showroom cars initialise themselves here; any other car
		// needs a separate init call before driving, since the per-frame methods use fields that
		// init sets.
		if (isDebug || isPickUp || inShowroom) init();
	}

	/// <summary>
	/// Initializes this car.
	/// </summary>
	public virtual void init ()
	{
		// If init runs before Awake has set g, the core references are gathered here as well.
		if (g == null) {
			tf = transform;
			g = (Game) FindObjectOfType(typeof(Game));
			rb = (Rigidbody) GetComponent(typeof(Rigidbody));
		}
		if (isPlayer) {
			// In single-player the player's identifiers are replaced with a fixed label.
			if (Game.isSinglePlayer) {
				nameID = "You";
				nickname = nameID;
			}

			carCam = (CarCam) FindObjectOfType(typeof(CarCam));

			// The turbo meter is looked up once: the first player car that finds the speedometer
			// under CarCam stores its bubble object on Game, and later cars reuse it.
			if (((carCam != null)) && (g.turboMeter == null) && (((Transform)carCam.transform.FindChild("speedometer"))))
				g.turboMeter = (
					(GameObject) ((
							(Transform) ((
									(Transform) ((
											(Transform)carCam.transform.FindChild("speedometer")).transform.FindChild("Turbometer"))).transform.FindChild(
										"TurbometerBubbles"))).gameObject));
		}

		// Wheeled vehicles remember their Rigidbody drag so revive can restore it; a non-pickup
		// counts as occupied by itself, which lets Update run its driving logic.
		if (carTypeNum > 0) {
			originalDrag = rb.drag;			

			if (!(isPickUp)) {
				isInCar = true;
				drivingCar = this;
			}
		} else {
			//jet or other.
			if (this.isPlayer) {
				// For carTypeNum 0 or below, a player-controlled vehicle locks the cursor.
				Screen.lockCursor = true;	
			}
		}

		sound = (SoundController) this.transform.GetComponent(typeof(SoundController));

		// The engine sound starts only for vehicles that count as occupied.
		if (((bool)sound) && (isInCar))
			sound.init();


		proxyVis = tf.FindChild("proxyVis");
		// The full-detail body is shown and the low-detail proxy hidden; FixedUpdate swaps them
		// when a non-player vehicle leaves the camera's near view.
		showChildren(proxyVis, false);
		carVis = tf.FindChild("Body");
		showChildren(carVis, true);

		if ((Transform)tf.FindChild("gun"))
			gunVis = tf.FindChild("gun").FindChild("GunVis");

		if ((Transform)gunVis)
			showChildren(carVis, true);

		cockpit = tf.FindChild("cockpit");

		// Cockpit geometry starts hidden; setVisible shows it again only in cockpit view.
		if (cockpit != null) {
			cockpitCamPos = cockpit.FindChild("cockpitCamPos");
			showChildren(cockpit.gameObject, false);
		}

		// The skidmark prefab follows the Game ground type; an unmatched type leaves skidmarks
		// unset, and SetUpSkidmarks then does nothing.
		if (((bool)g)) {
			var roadSurfaceStringToEval = (string) g.groundType;

			if (roadSurfaceStringToEval == "street")
				skidmarks = skidmarks_Street;
			else if (roadSurfaceStringToEval == "dirt")
				skidmarks = skidmarks_Dirt;
			else if (roadSurfaceStringToEval == "Mud")
				skidmarks = skidmarks_Dirt;
			else if (roadSurfaceStringToEval == "snow")
				skidmarks = skidmarks_Snow;
		}

		// The tag marks the role: pickup, local player or other vehicle.
		if (isPickUp)
			this.gameObject.tag = "PickUpCar";
		else if (isPlayer)
			this.gameObject.tag = "Player";
		else
			this.gameObject.tag = "Enemy";

		// Wake sprays are optional, but UpdateBoatGraphics reads wakeSprayL and wakeSprayR, so
		// boats and float-tire cars need both.
		if ((Transform)tf.FindChild("wakeSprayL")) {
			wakeSprayL = ((Transform)tf.FindChild("wakeSprayL")).gameObject;
			wakeSprayR = ((Transform)tf.FindChild("wakeSprayR")).gameObject;

			if ((Transform) tf.FindChild("wakeSprayLB")) {
				wakeSprayLB = ((Transform)tf.FindChild("wakeSprayLB")).gameObject;
				wakeSprayRB = ((Transform)tf.FindChild("wakeSprayRB")).gameObject;
			}
		}


		// The floating health bar is optional; addHealth and LateUpdate scale its green child.
		if (tf.FindChild("HealthBar") != null) {
			healthBar = ((Transform)tf.FindChild("HealthBar")).gameObject;
			healthBarGreenTF = healthBar.transform.FindChild("HealthGreen");
			healthBarScaleCoef = ((Healthbar)healthBar.GetComponent(typeof(Healthbar))).scaleCoef;
		}

		// Continuous collision detection is used only for the player's Rigidbody.
		if (isPlayer && (rb != null)) rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
		// Each init call adds two AudioSources: snd for one-shot effects and sndBoost for turbo
		// sounds, so turbo sounds can be stopped without cutting other effects.
		snd = (AudioSource) this.gameObject.AddComponent(typeof(AudioSource));
		sndBoost = (AudioSource) this.gameObject.AddComponent(typeof(AudioSource));
		waterY = Game.waterY;
		// Fixed order FL, FR, BL, BR; explode places one blast tire at each of these.
		Wheels = new GameObject[] { WheelFL, WheelFR, WheelBL, WheelBR };
		
		if (TurboDust != null) showChildren(TurboDust, false);

		var roadSurfaceStringToEvaluate = type;

		// Wheel setup per type: cars and jets build colliders from frontWheels and rearWheels,
		// tanks bind four named colliders, boats get no wheels and no skidmarks, and any other
		// type keeps the Awake array but loses skidmarks.
		if (roadSurfaceStringToEvaluate == "car") {
			if (carTypeNum == 4) maxAngVel = 1.6f;

			SetupWheelColliders();

			SetUpSkidmarks();
		} else if (roadSurfaceStringToEvaluate == "tank") {
			// Tanks use a lower roll limit and four collider and visual pairs found by child name,
			// so each named child must exist.
			maxAngVel = 1.2f;
			carWheels[0] = new CarWheel();
			carWheels[0].collider = (WheelCollider) ((WheelCollider) ((Transform)tf.FindChild("Collider_rolwheel_left_01")).GetComponent(typeof(WheelCollider)));
			carWheels[0].wheelGraphic = tf.FindChild("rolwheel_left_01");
			carWheels[0].tireGraphic = carWheels[0].wheelGraphic;

			carWheels[1] = new CarWheel();
			carWheels[1].collider = (WheelCollider) ((WheelCollider) ((Transform)tf.FindChild("Collider_rolwheel_right_01")).GetComponent(typeof(WheelCollider)));
			carWheels[1].wheelGraphic = tf.FindChild("rolwheel_right_01");
			carWheels[1].tireGraphic = carWheels[0].wheelGraphic;

			carWheels[2] = new CarWheel();
			carWheels[2].collider = (WheelCollider) ((WheelCollider) ((Transform)tf.FindChild("Collider_rolwheel_left_07")).GetComponent(typeof(WheelCollider)));
			carWheels[2].wheelGraphic = tf.FindChild("rolwheel_left_07");
			carWheels[2].tireGraphic = carWheels[0].wheelGraphic;

			carWheels[3] = new CarWheel();
			carWheels[3].collider = (WheelCollider) ((WheelCollider) ((Transform)tf.FindChild("Collider_rolwheel_right_07")).GetComponent(typeof(WheelCollider)));
			carWheels[3].wheelGraphic = tf.FindChild("rolwheel_right_07");
			carWheels[3].tireGraphic = carWheels[0].wheelGraphic;

			SetUpSkidmarks();
		} else if (roadSurfaceStringToEvaluate == "jet") {
			SetupWheelColliders();

			SetUpSkidmarks();
		} else if (roadSurfaceStringToEvaluate == "boat") {
			carWheels = new CarWheel[0];
			skidmarks = null;
		} else
			skidmarks = null;
		
		// The center of mass is taken from the marker's local position, so the marker must be a
		// direct child for the value to match.
		if (centerOfMass != null) rb.centerOfMass = (centerOfMass.localPosition);

		// Top speed is halved in one named level and then scaled by the Game coefficient;
		// assignTopSpeed must come after these lines because SetupGears builds the gear table from
		// topSpeed.
		if (Application.loadedLevelName == "BioDome") topSpeed *= 0.5f;

		topSpeed *= g.topSpeedCoef;
		handlingCoef *= g.carHandlingCoef;
		assignTopSpeed(topSpeed);
		initialDragMultiplierX = dragMultiplier.x;
		// First start snapshot; initPos overwrites it when it places the car.
		startTrans = dupTrans(tf);

		// Cars get a hard angular velocity cap of four times maxAngVel; FixedUpdate also halves
		// any spin above maxAngVel.
		if (type == "car") rb.SetMaxAngularVelocity(maxAngVel * 4);

		if (healthBar != null) showChildren(healthBar, false);

		if (TailLightL != null) {
			TailLightL.enabled = false;
			TailLightR.enabled = false;
		}

		// The camera jumps behind the player only in play levels.
		if (((bool)g) && isPlayer && g.isPlayLevel) moveCamToCar();
		// Layers are set last, once isPlayer and the tag are final.
		if (type == "car") initLayers(); //should fix interference with flag and car.
	}

	/// <summary>
	/// Assigns the topspeed.
	/// </summary>
	public virtual void assignTopSpeed (float newTopSpeed)
	{
		// Jets derive their throttle scale from the new top speed (120 gives 0.5 + 0.6 = 1.1);
		// every call rebuilds the gear table so the engine limits follow the new speed.
		topSpeed = newTopSpeed;

		if (type == "jet") {
			throttleCoef = 0.5f + topSpeed / 200;
		}

		SetupGears();
	}

	/// <summary>
	/// Sets the ID. *NOTE: this determies the bot difficulty to the player
	/// </summary>
	public virtual void setID (int num)
	{
		enemyID = num;
		// The coefficient accumulates over calls: from 0.35 it gains 0.15 per ID and 0.1 per
		// unlocked map, capped at 2, so ID 2 with unlock level 3 gives 0.35 + 0.3 + 0.3 = 0.95.
		enemySpeedCoef += enemyID * .15f;
		enemySpeedCoef += g.unlockLevel * .1f; //increases speed every time player finishes new map
		if (enemySpeedCoef > 2) enemySpeedCoef = 2;
	}

	/// <summary>
	/// Dups the trans. //util for path dup.
	/// </summary>
	public virtual Transform dupTrans (Transform origTF)
	{
		// Creates a new empty scene object on every call and copies only position and rotation, so
		// the snapshot stays put when the source moves.
		var dupTF = new GameObject().transform;
		dupTF.position = origTF.position;
		dupTF.rotation = origTF.rotation;
		return dupTF;
	}

	/// <summary>
	/// Inits the layers.
	/// </summary>
	public virtual void initLayers ()
	{
		// Walks every collider in the hierarchy: for the player, colliders on Default move to
		// Player; for anyone else, Player colliders move back to Default; colliders on other
		// layers are left alone.
		foreach (Collider col in GetComponentsInChildren(typeof(Collider))) {
			if (isPlayer) {
				if ((col.gameObject.layer == LayerMask.NameToLayer("Default"))) col.gameObject.layer = LayerMask.NameToLayer("Player");
			} else {
				if (col.gameObject.layer == LayerMask.NameToLayer("Player")) col.gameObject.layer = LayerMask.NameToLayer("Default");
			}
		}
	}


	/// <summary>
	/// Enters the car
	/// </summary>
	public virtual void insertPlayer (Car _player)
	{
		// A vehicle that may not carry flags makes the entering player drop theirs first.
		if (!canGrabFlag) {
            if ((bool)_player.flagAttached) {
                _player.flagAttached.drop(true);
                _player.flagAttached = null;
            }
        }

	
		// assignTeam runs before the fields below change, so it still sees this car as a pickup
		// and does not call initPos, which leaves the car where it stands.
		assignTeam(_player.teamName);

		if (driverMesh != null) driverMesh.SetActive(true);
		driver = _player;
		_player.drivingCar = this;
		isPickUp = false;
		isEnemy = _player.isEnemy;
		isInCar = true;
		_player.isInCar = true;
		// isPlayer follows identity with Game's player, so only the local player's entry makes
		// this the player vehicle.
		isPlayer = (_player == g.player);
		optimized = false;
		sound.init();
		snd.PlayOneShot(snd_Ignition);
		snd.volume = 0.5f;

		// Entering resets the local player's camera to the outside, unaimed view.
		if (driver == g.player) {
			CarCam.viewModeCockpit = false;
			CarCam.viewModeAimed = false;
		}


		// Jets forward the entry to their Plane child, and for the player the cockpit camera
		// position is handed to the player object.
		if (type == "jet") {
			tf.FindChild("Body").FindChild("Plane").gameObject.SendMessage("insertPlayer", _player, SendMessageOptions.DontRequireReceiver);
			if (_player.isPlayer) g.player.cockpitCamPos = cockpitCamPos;
		}

		// Layers must be refreshed after isPlayer changes so the colliders join or leave the
		// Player layer.
		initLayers();

		if (headlightsEnabled && (Transform)tf.FindChild("HeadlightL")) {
			((Transform)tf.FindChild("HeadlightL")).light.enabled = true;

			if ((Transform)tf.FindChild("HeadlightR"))
				((Transform)tf.FindChild("HeadlightR")).light.enabled = true;
		}

		// Any freeze left from before entry is cleared so inputs take effect.
		stopFreezeMode();
  
	}



	/// <summary>
	/// Turns the off engine.
	/// </summary>
	public virtual void turnOffEngine ()
	{
		// Turbo is cleared and the power-down sound played even if turbo was not running;
		// headlights go off only when enabled and the left one exists.
		turboActive = false;
		superTurboActive = false;
		sndBoost.Stop();
		sndBoost.PlayOneShot(snd_ThrustPowerdown);
		showChildren(TurboDust, false);

		if (headlightsEnabled && (Transform)tf.FindChild("HeadlightL")) {
			((Transform)tf.FindChild("HeadlightL")).light.enabled = false;

			if ((Transform)tf.FindChild("HeadlightR"))
				((Transform)tf.FindChild("HeadlightR")).light.enabled = false;
		}
	}

	/// <summary>
	/// Ejects the player from the player's Car, insert player into a new pickUpCar instance. 
	/// </summary>
	public virtual void ejectPlayer (Car _player)
	{
		// When the local player leaves, the camera returns to the outside view and the driver's
		// gun is reset by message.
		if (driver == g.player) {
			CarCam.viewModeCockpit = false;
			CarCam.viewModeAimed = false;
			driver.gameObject.SendMessage("resetGun");
		}

		// _player may be null for these field resets, but the flag handoff and the jet branch
		// below dereference it, so callers must pass a player when the car holds a flag or is a
		// jet.
		if (_player != null) {
			_player.drivingCar = null;
			_player.isInCar = false;
		}

		// The car becomes a neutral, empty pickup; assignTeam then sees isPickUp set and does not
		// respawn it.
		cCommitingSuicide = 0;
		isInCar = false;
		isPickUp = true;
		isPlayer = false;
		isEnemy = false;
		driver = null;
		turnOffEngine();
		assignTeam("neutral");

		// A flag carried by the car passes back to the ejecting player.
		if ((bool)flagAttached) {
			_player.flagAttached = flagAttached;
			flagAttached = null;
		}

		removeColor();

		if (driverMesh != null) driverMesh.SetActive(false);

		if (type == "jet") {
			tf.FindChild("Body").FindChild("Plane").gameObject.SendMessage("ejectPlayer", _player, SendMessageOptions.DontRequireReceiver);
			if (_player.isPlayer) g.player.cockpitCamPos = null;
		}

        // Unlike initLayers, this moves Player-layer colliders back to Default regardless of
        // isPlayer.
        foreach (Collider col in GetComponentsInChildren(typeof(Collider)))if ((col.gameObject.layer == LayerMask.NameToLayer("Player"))) col.gameObject.layer = LayerMask.NameToLayer("Default");

		print("ejectPlayer:  TODO: play engine power-down sound!");
	}


	/// <summary>
	/// Hide's the MeshRendering.
	/// </summary>
	public virtual void showChildren (GameObject obj, bool @bool)
    {
		// Toggles renderers on the object and its descendants down to five levels below it; deeper
		// renderers keep their state, and a null object does nothing.
		if (obj == null) return;

		if ((bool)obj.renderer) obj.renderer.enabled = @bool;

		for (int i = 0; i < obj.transform.GetChildCount(); i++) {
			var childobj = obj.transform.GetChild(i);
			if ((bool)childobj.renderer) childobj.renderer.enabled = @bool;

			for (var i2 = 0; i2 < childobj.transform.GetChildCount(); i2++) {
				var childobj2 = childobj.transform.GetChild(i2);
				if ((bool)childobj2.renderer) childobj2.renderer.enabled = @bool;

				for (var i3 = 0; i3 < childobj2.transform.GetChildCount(); i3++) {
					var childobj3 = childobj2.transform.GetChild(i3);
					if ((bool)childobj3.renderer) childobj3.renderer.enabled = @bool;

					for (var i4 = 0; i4 < childobj3.transform.GetChildCount(); i4++) {
						var childobj4 = childobj3.transform.GetChild(i4);
						if ((bool)childobj4.renderer) childobj4.renderer.enabled = @bool;

						for (var i5 = 0; i5 < childobj4.transform.GetChildCount(); i5++) {
							var childobj5 = childobj4.transform.GetChild(i5);
							if ((bool)childobj5.renderer) childobj5.renderer.enabled = @bool;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Hide's the MeshRendering.
	/// </summary>
	public virtual void showChildren (Transform obj, bool @bool)
    {
		// Same as the GameObject overload but reaches only three levels below the transform.
		if (obj == null) return;

		if ((bool)obj.renderer) obj.renderer.enabled = @bool;

		for (int i = 0; i < obj.transform.GetChildCount(); i++) {
			var childobj = obj.transform.GetChild(i);
			if ((bool)childobj.renderer) childobj.renderer.enabled = @bool;

			for (var i2 = 0; i2 < childobj.transform.GetChildCount(); i2++) {
				var childobj2 = childobj.transform.GetChild(i2);
				if ((bool)childobj2.renderer) childobj2.renderer.enabled = @bool;

				for (var i3 = 0; i3 < childobj2.transform.GetChildCount(); i3++) {
					var childobj3 = childobj2.transform.GetChild(i3);
					if ((bool)childobj3.renderer) childobj3.renderer.enabled = @bool;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the wheelColliders. 
	/// </summary>
	public virtual void SetupWheelColliders ()
	{
		// Front wheels fill the first slots and rear wheels follow, so index 0 is a front wheel;
		// UpdateWheelGraphics uses carWheels[0] as the grip reference for all wheels.
		var i = 0;

		foreach (Transform wheel in frontWheels) {
			carWheels[i] = SetupWheel(wheel, true);
			i++;
		}

		foreach (Transform wheel in rearWheels) {
			carWheels[i] = SetupWheel(wheel, false);
			i++;
		}
	}

	/// <summary>
	/// Assigns the team and its colors.
	/// </summary>
	public virtual void assignTeam (string newTeamName)
    {
		print(nameID + "  assignTeam:" + newTeamName);
		teamName = newTeamName;
		// Any team other than blue, including neutral, gets blue as its enemy.
		if (teamName == "blue")
			enemyTeamName = "red";
		else
			enemyTeamName = "blue";


		// For the local player, the enemy team's force field moves to the ForceField-on layer and
		// fades to alpha 0.2.
		if (isPlayer) {
			if ((GameObject.FindGameObjectWithTag("ForceField-" + enemyTeamName) != null)) {
				var ff = (GameObject) GameObject.FindGameObjectWithTag("ForceField-" + enemyTeamName).gameObject;
				ff.layer = LayerMask.NameToLayer("ForceField-on");
				ff.SendMessage("setOrigAlpha", 0.2f);
			}
		}


		// The name colour goes to this object's components and to the skinned renderer's object;
		// missing receivers are ignored.
		this.SendMessage("setNameColor", teamName, SendMessageOptions.DontRequireReceiver);
		if (colorSkinnedRenderer != null) colorSkinnedRenderer.gameObject.SendMessage("setNameColor", teamName, SendMessageOptions.DontRequireReceiver);

		// Each listed renderer is tinted through its ColorMe materials (light blue, light red or
		// white); a renderer with none gets its material replaced by a resource named from
		// carTypeNum and the team, such as car1red.
		foreach (MeshRenderer rend in colorRenderers) {
			var foundColorMe = false;
			foreach (Material mat in rend.materials) {
				if (mat.name.Substring(0, 7) == "ColorMe") {
					foundColorMe = true;
					if (teamName == "blue")
						mat.color = new Color(0.5f, 0.5f, .9f);
					else if (teamName == "red")
						mat.color = new Color(0.9f, 0.5f, .5f);
					else
						mat.color = Color.white;
				}
			}

			if (!(foundColorMe)) rend.material = (Material)Resources.Load("car" + carTypeNum + newTeamName);
		}

		if ((bool)nametag) nametag.assignTeam(teamName);
		// Non-players recompute whether they are hostile once the local player exists.
		if (!(isPlayer) && (g.player != null)) assignIsEnemy();
		// Assigning a team also respawns any non-pickup through initPos, so calling this mid-game
		// moves the car.
		if (!(isPickUp)) {
			print("!isPickUp initPos()");
			initPos();
		}
	}

	/// <summary>
	/// Removes the team color.
	/// </summary>
	public virtual void removeColor ()
    {
		// Only ColorMe materials are reset to white; whole materials swapped in by assignTeam
		// remain.
		foreach (MeshRenderer rend in colorRenderers) {
			foreach (Material mat in rend.materials) {
				if (mat.name.Substring(0, 7) == "ColorMe")
					mat.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Assigns if Car is an enemy.
	/// </summary>
	public virtual void assignIsEnemy ()
	{
		// Any team that differs from the player's counts as enemy, so neutral vehicles count as
		// enemies of a blue or red player.
		isEnemy = (teamName != g.player.teamName);
	}

	/// <summary>
	/// Inits the position at respective start. 
	/// </summary>
	public virtual void initPos ()
    {
        // A fresh object is created first so the branches below have a transform to fill.
        spawnPos = new GameObject().transform;
		
		// Debug placement copies the marker's position and only its yaw, leaving pitch and roll at
		// zero.
		if (dbMode) {
			spawnPos.transform.position = GameObject.Find("dbcarpos").transform.position;
			var dblookdir = GameObject.Find("dbcarpos").transform.rotation.eulerAngles.y;
			var dbrot = spawnPos.transform.rotation;
			var dbrotv = dbrot.eulerAngles;
			dbrotv.y = dblookdir;
			dbrot.eulerAngles = dbrotv;
			spawnPos.transform.rotation = dbrot;
		} else if (Game.multiplayerMode == "arena") {
			if (!(GameObject.Find("spawnPos_" + teamName))) {
				print("initPos:WARNING:  no spawnPos_" + teamName + " found!  (ABORT)");
				return;
			}

			// Here spawnPos refers to the shared scene object itself, not a copy.
			spawnPos = GameObject.Find("spawnPos_" + teamName).transform;
		} else {
			// Other modes start at the startpos marker moved to the first path point's height, or
			// at the first path point when no marker exists; the marker object's own position is
			// changed here.
			var firstpt = (Point) Game.paths.points[0];
			startposT = GameObject.Find("startpos") ? GameObject.Find("startpos").transform : null;

			if ((Transform) startposT != null) {
				var splashy = firstpt.position.y;
				var splashv = startposT.position;
				splashv.y = splashy;
				startposT.position = splashv;
				spawnPos = startposT;
			} else {
				spawnPos.position = firstpt.position;
				spawnPos.rotation = firstpt.rotation;
			}
		}

		// startTrans is refreshed after placement so resetToTrack's fallback returns here.
		tf.position = spawnPos.position;
		tf.rotation = spawnPos.rotation;
		startTrans = dupTrans(tf);
		// Jets of a team with an air base start at its launchPos, raised by a random 0 to 50
		// units.
		if (type == "jet" && GameObject.Find("BaseTeamAir-" + teamName) != null) {
			tf.position = ((Transform)GameObject.Find("BaseTeamAir-" + teamName).transform.FindChild("launchPos")).transform.position + Vector3.up * Random.Range(0, 50f);
			tf.rotation = ((Transform)GameObject.Find("BaseTeamAir-" + teamName).transform.FindChild("launchPos")).transform.rotation;
		}
	}

	/// <summary>
	/// Applies the wheels.
	/// </summary>
	public virtual CarWheel SetupWheel (Transform wheelTransform, bool isFrontWheel)
     {
		// Builds the CarWheel for one wheel visual: a collider cloned from the template and, for
		// front wheels, a steering pivot.
		var wheel = new CarWheel();
		GameObject wheelColl = null;
		WheelCollider newWheelCollider = null;

		// Without a template collider the CarWheel is returned without a collider.
		if (wheelCollider) {
			sidewaysStiffness = wheelCollider.sidewaysFriction.stiffness;
			wheelColl = new GameObject(wheelTransform.name + " Collider");
			// The collider object is parented to the Rigidbody's transform at the wheel's pose so
			// it acts as suspension for that body.
			wheelColl.transform.parent = rb.transform;
			wheelColl.transform.position = wheelTransform.position;
			wheelColl.transform.rotation = wheelTransform.rotation;
			newWheelCollider = (WheelCollider) wheelColl.AddComponent(typeof(WheelCollider)) as WheelCollider;
			newWheelCollider.suspensionSpring = wheelCollider.suspensionSpring;//f=m*a
			newWheelCollider.mass = wheelCollider.mass;//m = kg
			newWheelCollider.radius = wheelCollider.radius;
			newWheelCollider.center = wheelCollider.center;
			newWheelCollider.suspensionDistance = wheelCollider.suspensionDistance;//in meters.
			newWheelCollider.sidewaysFriction = wheelCollider.sidewaysFriction;
			newWheelCollider.forwardFriction = wheelCollider.forwardFriction;
			wheel.collider = newWheelCollider;

			// Every wheel copies the same template, so the last wheel's suspension distance stands
			// for all; explode zeroes suspension and revive restores this value.
			suspensionRange = wheel.collider.suspensionDistance;
		}

		wheel.wheelGraphic = wheelTransform;

		// GetComponentsInChildren lists the wheel itself at index 0, so index 1 is the first child
		// transform, which becomes the spinning tire.
		if (wheelTransform.GetComponentsInChildren(typeof(Transform)).Length > 1) wheel.tireGraphic = (wheelTransform.GetComponentsInChildren(typeof(Transform))[1].transform);

		// Front wheels are reparented under a new Steer Column object at the same pose, so
		// UpdateWheelGraphics can yaw the column for steering while spinning the tire about its
		// own axis.
		if (isFrontWheel) {
			wheel.steerWheel = true;
			wheelColl = new GameObject(wheelTransform.name + " Steer Column");
			wheelColl.transform.position = wheelTransform.position;
			wheelColl.transform.rotation = wheelTransform.rotation;
			wheelColl.transform.parent = this.transform;
			wheelTransform.parent = wheelColl.transform;
		} else {
			wheel.driveWheel = true;
		}

		return wheel;
	}

	/// <summary>
	/// Applies gear values, * NOTE: needed for road speeds, and changing speed change vars.
	/// </summary>
	public virtual void SetupGears ()
    {
		// Each gear adds a quarter of the remaining speed: topSpeed 120 with 5 gears gives gear
		// speeds 30, 52.5, 69.4, 82.0 and 91.5. numberOfGears must be at least 1 because the last
		// entry is read below.
		engineForceValues = new float[numberOfGears];
		gearSpeeds = new float[numberOfGears];
		var i = 0;
		var tempPower = topSpeed;
		for (i = 0; i < numberOfGears; i++) {
			if (i > 0) gearSpeeds[i] = tempPower / 4 + gearSpeeds[i - 1];
			else gearSpeeds[i] = tempPower / 4;

			tempPower -= tempPower / 4;
		}

		// With 5 gears the last gear reaches about 76 percent of topSpeed, so ratio is about 1.31
		// and each engine force is its gear speed squared times that: about 1180 for the first
		// gear and 10980 for the last.
		var ratio = topSpeed / gearSpeeds[gearSpeeds.Length - 1];

		for (i = 0; i < numberOfGears; i++) {
			var speedSquared = gearSpeeds[i] * gearSpeeds[i];
			engineForceValues[i] = speedSquared * ratio;
		}
	}

	/// <summary>
	/// Sets up skidmarks
	/// </summary>
	public virtual void SetUpSkidmarks ()
    {
		// Replaces the prefab reference with a fresh instance on every call, so each ground change
		// in FixedUpdate creates another skidmark object.
		if ((bool)skidmarks) {
			skidmarks = (Skidmarks) Instantiate(skidmarks, new Vector3(0, 0, 0), Quaternion.identity);
			// The smoke emitter is moved far below the world; UpdateWheelGraphics emits its
			// particles at explicit world positions.
			skidSmoke = (ParticleEmitter) skidmarks.GetComponentInChildren(typeof(ParticleEmitter));
			var smokePos = skidSmoke.transform.position;
			smokePos.y = -999999;
			skidSmoke.transform.position = smokePos;
			// One timer per wheel, so skid timing covers up to four wheels.
			skidmarkTime = new float[4];
			var i = 0;
			foreach (var sm in skidmarkTime) {
				skidmarkTime[i] = 0;
				i++;
			}
		}
	}

	/// <summary>
	/// Car gets damaged
	/// </summary>
	public virtual void addHealth (float amount)
    { 
		// The player's HUD bar is sized from health on every call, even when the change is then
		// ignored: 100 health gives a height of 2.
		if (isPlayer && g.cam.healthBarGreenTF != null) {
			var gHeight = health * 0.02f;
			var gScaleV = g.cam.healthBarGreenTF.localScale;
			float gScaleV2;
			gScaleV.y = gScaleV2 = gHeight;
			g.cam.healthBarGreenTF.localScale = gScaleV;
		}

		// Healing stops at 100, and changes to inactive, dead, finished or frozen vehicles are
		// ignored.
		if (amount > 0 && health >= 100) return;
		if (!(isActive) || health <= 0 || enemyIsFinished || cFreezeMode != 0) return;

		// When this object sits in another vehicle, that vehicle takes the same amount, and this
		// object then takes it too.
		if (drivingCar != null && drivingCar != this) drivingCar.addHealth(amount);

		// Damage to an enemy reveals its name tag.
		if ((nametag != null) && isEnemy && !(amount >= 0)) {
			nametag.showEnemyTag();
		}

		health += amount;

		// Floating bars appear only on damage, and for infantry only when on foot.
		if ((healthBar != null) && !(amount >= 0) && ((type != "infantry") || ((type == "infantry") && (drivingCar == null)))) {

            // Non-players show the bar for 100 frames and non-infantry players for 40; LateUpdate
            // counts these down.
            if (!isPlayer) cShowHealth = 100;
            else if (type != "infantry") cShowHealth = 40;
            
            if (cShowHealth > 0) {
				showChildren(healthBar, true);
				float gHeight;
				// Bar height is health / 100, so 35 health gives 0.35.
				gHeight = health * 0.01f;
				var gScaleV = healthBarGreenTF.localScale;
				float gScaleV2;
				gScaleV.y = gScaleV2 = gHeight;
				healthBarGreenTF.localScale = gScaleV;
			}
		}
      
		// Reaching zero or below hides the bar and explodes the vehicle; explode returns early on
		// repeats once isActive is false.
		if (!(health > 0)) {
			cShowHealth = 0;
			showChildren(healthBar, false);
			explode();
		}
	}

	/// <summary>
	/// Updates the health.
	/// </summary>
	public virtual void updateHealth (float newHealth)
	{
		// Converts an absolute value into a change so every addHealth rule applies: health 80 and
		// newHealth 50 calls addHealth(-30).
		if (newHealth != health) addHealth(newHealth - health);
	}

	/// <summary>
	/// Car explodes and loses control.
	/// </summary>
	public virtual void explode ()
    {
		// Runs once per death: isActive is cleared below, so a second call returns here.
		if (!(isActive)) return;
		cCommitingSuicide = 0;

		// Player infantry is killed by message with the direction opposite its facing.
		if (isPlayer && type == "infantry") {
			print("Car.explode()  killInfantry...");
			this.SendMessage("killInfantry", -tf.forward);
		}

		if (isPlayer) {
			this.SendMessage("explodePlayer", SendMessageOptions.DontRequireReceiver);

			// When the local player object is inside a vehicle, it also takes 100 damage.
			if (g.player.isInCar) {
				print("Car.explode:g.exitCar()");
				g.player.addHealth(-100);
			}
		}

		if (((bool)snd))
			snd.PlayOneShot(snd_Explode, 1);
		else
			print("WARNING: no snd!");

		isActive = false;

		// Zero suspension lets the wreck settle onto its wheel colliders; revive restores
		// suspensionRange.
		if (carWheels != null) {
			foreach (CarWheel w in carWheels) {
				if (w != null)
					w.collider.suspensionDistance = 0;
			}
		}

		// Gravity is forced on because FixedUpdate turns it off for optimized distant vehicles.
		if (rb != null) rb.useGravity = true;

		if (headlightsEnabled && (Transform)tf.FindChild("HeadlightL")) {
			((Transform)tf.FindChild("HeadlightL")).light.enabled = false;

			if ((Transform)tf.FindChild("HeadlightR"))
				((Transform)tf.FindChild("HeadlightR")).light.enabled = false;
		}

		GameObject fx;
			  
		if ((bool)fx_explode) {
			fx = (GameObject) Instantiate(fx_explode, tf.position, Quaternion.identity);
			// Physics pieces of the explosion inherit the car's velocity.
			foreach (Rigidbody fxChild in fx.transform.GetComponentsInChildren(typeof(Rigidbody)))fxChild.velocity = fxChild.velocity + rb.velocity;

		}

		// Debris spawns within 2 units of a point 1 unit above the car, is pushed outward by 900
		// times its offset plus a random force of blastObjRndForce, and inherits the car's
		// velocity; with blastObjRndForce 0 none of these forces apply.
		if ((blastObjs != null) && ((Array)blastObjs).Length != 0 && (carTypeNum > 0)) {
			foreach (GameObject bObj in blastObjs) {
				fx = (GameObject) Instantiate(bObj, tf.position + new Vector3(0, 1, 0) + (UnityEngine.Random.onUnitSphere * 2), Quaternion.identity);
				if (blastObjRndForce != 0) {
					fx.rigidbody.AddForce(new Vector3(fx.transform.position.x - ((Transform)this.transform).position.x, fx.transform.position.y - ((Transform)this.transform).position.y, fx.transform.position.z - ((Transform)this.transform).position.z) * 900);
					fx.rigidbody.AddForce(UnityEngine.Random.onUnitSphere * blastObjRndForce);
					fx.rigidbody.velocity = fx.rigidbody.velocity + rb.velocity;
				}
			}
		}

		// One blast tire per wheel visual, skipped while the car is under water, pushed outward
		// the same way plus a random 1000 force.
		if ((this.BlastTire != null) && (Wheels != null) && ((Array) Wheels).Length != 0 && carTypeNum > 0 && isUnderWater == 0) {
			foreach (GameObject blastWheel in Wheels) {
				Rigidbody fx2;
				fx2 = (Rigidbody) Instantiate(this.BlastTire, blastWheel.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
				fx2.AddForce((new Vector3(fx2.transform.position.x - ((Transform)this.transform).position.x, fx2.transform.position.y - ((Transform)this.transform).position.y, fx2.transform.position.z - ((Transform)this.transform).position.z) * 900));
				fx2.AddForce((UnityEngine.Random.onUnitSphere * 1000));
				fx2.velocity = fx2.velocity + rb.velocity;
			}
		}


		// Visuals hide now; revive shows them again.
		setVisible(false);

		// In arena mode a carried flag is dropped and the death recorded as one made while holding
		// a flag.
		if (Game.multiplayerMode == "arena" && (bool) flagAttached) {
			flagAttached.drop(true);
			flagAttached = null;
			killedHoldingFlag = true;
		}
		// Starts the respawn countdown that Update turns into revive and gotoCheckpoint; in
		// network games other players' vehicles are hidden for the same time.
		cGotoCheckpoint = g.respawnDelay;
		if (!String.IsNullOrEmpty(Game.multiplayerMode) && !(isPlayer)) //if network game and not my player, then hide the car
        		cHideMe = cGotoCheckpoint;
	}

	/// <summary>
	/// Reviveis the car after n number of seconds
	/// </summary>
	public virtual IEnumerator reviveInSeconds(float secs)
    {
		// Coroutine that must be started with StartCoroutine; after the wait it revives and then
		// repositions, the same order Update uses.
		yield return new WaitForSeconds(secs);
		revive();
		gotoCheckpoint();
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	public virtual void setVisible(bool @bool)
    {
		if (healthBar != null) showChildren(healthBar, @bool);
		// The player's HUD health bar follows visibility.
		if (isPlayer && g.cam.healthBar != null) g.cam.healthBar.SetActive(@bool);
		if (avatar != null) avatar.SetActive(@bool);

		// Vehicle geometry is toggled only for wheeled vehicles; other types change only the bars
		// and avatar.
		if (carTypeNum > 0) {
			if (TurboDust != null && !@bool) showChildren(TurboDust, false);

			if (carWheels!= null && ((Array)carWheels).Length != 0) {
				foreach (CarWheel w in carWheels)w.tireGraphic.gameObject.active = @bool;
			}

			showChildren(carVis, @bool);
			if ((Transform)gunVis) showChildren(gunVis, @bool);

			// The cockpit reappears only in cockpit view; otherwise it stays hidden.
			if ((Transform)cockpit) {
				if (CarCam.viewModeCockpit)
					showChildren(cockpit, @bool);
				else
					showChildren(cockpit, false);
			}

			// Extra objects listed for hiding on death follow the same visibility.
			foreach (GameObject hideo in hideOnDeathObjs) showChildren(hideo, @bool);
		}
	}

	/// <summary>
	/// Revives the car.
	/// </summary>
	public virtual void revive()
    {
		// isActive must be true before addHealth below, which ignores inactive vehicles.
		setVisible(true);
		isActive = true;

		// Restores the suspension that explode zeroed.
		foreach (CarWheel w in carWheels)w.collider.suspensionDistance = suspensionRange;

		if (rb != null) {
			rb.useGravity = true;
			rb.drag = originalDrag;
		}

		killedHoldingFlag = false;
		// health is set to 100 first, so addHealth(100) returns at its full-health check after
		// refreshing the player's HUD bar.
		health = 100;
		addHealth(100);
		turboJuice = 100;
		if (healthBar != null) showChildren(healthBar, false);
		// Infantry restore their own state by message.
		if (type == "infantry") this.SendMessage("reviveInfantry");
	}

	/// <summary>
	/// Goes to the respawn point with the given number.
	/// </summary>
	public virtual void gotoCheckpointNum(int num)
    {
		GameObject respawnObj = null;
		cGotoCheckpoint = 0;

		// Looks for respawn plus the number; if found the car goes 15 units above it, it becomes
		// the last respawn used and the player's camera snaps behind, otherwise only the timer is
		// cleared.
		if (GameObject.Find("respawn" + num)) {
			respawnObj = GameObject.Find("respawn" + num);
			cStuckframes = 0;
			tf.position = respawnObj.transform.position + Vector3.up * 15;
			prevRespawnObj = respawnObj;
			if (isPlayer) moveCamToCar();
		}
	}

	/// <summary>
	/// Goes to checkpoint #0
	/// </summary>
	public virtual void gotoCheckpoint()
    {
		// Clears the revive timer and all motion before moving, so the car does not keep its crash
		// velocity.
		cGotoCheckpoint = 0;
		if (rb != null) {
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}

		if (type == "jet" && GameObject.Find("BaseTeamAir-" + teamName) != null) {
			tf.position = ((Transform)GameObject.Find("BaseTeamAir-" + teamName).transform.FindChild("launchPos")).transform.position + Vector3.up * Random.Range(0, 50f);
			tf.rotation = ((Transform)GameObject.Find("BaseTeamAir-" + teamName).transform.FindChild("launchPos")).transform.rotation;
		} else {
		
			GameObject nextObj = null;
			GameObject nextObj2 = null;
			var closestObjDist = 999999f;

			// A player more than 500 units from spawn in a scene with numbered respawns goes to
			// the nearest respawn more than 100 units away other than the last used; respawns at
			// 80, 150 and 300 units pick the one at 150.
			if (isPlayer && ((bool)GameObject.Find("respawn1")) && !(Vector3.Distance(tf.position, spawnPos.position) <= 500)) {
				for (int i = 1; i < 999; i++) {
					nextObj = GameObject.Find("respawn" + i);
					
					if (!nextObj) { // stops at the first missing respawn number.
                        break;
                    }
					
					if (nextObj != prevRespawnObj) {
						var dist = Vector3.Distance(tf.position, nextObj.transform.position);
						if (!(dist <= 100) && !(dist >= closestObjDist)) {
							closestObjDist = dist;
							nextObj2 = nextObj;
						}
					}
				}

				if (nextObj2 != null) {
					cStuckframes = 0;
					// The car lands 15 units above with a random sideways offset of up to 10, and
					// the player object is asked by message to bring a car nearby.
					tf.position = nextObj2.transform.position + Vector3.up * 15 + tf.right * Random.Range(-10f, 10f);
					g.player.gameObject.SendMessage("spawnCarNearMe");
					prevRespawnObj = nextObj2;
					moveCamToCar();
				}
			} else if (g.mode == "race") {
				resetToTrack();
			} else if ((Transform) spawnPos != null) {
				tf.position = spawnPos.position + this.transform.right * Random.Range(-5f, 5f);
				tf.rotation = spawnPos.rotation;
			}
		}
	}

	/// <summary>
	/// Cam auto moves to the car
	/// </summary>
	public virtual void moveCamToCar()
    {
		// Puts the camera 10 units behind and 5 above the car, looking at a point 2 above it.
		g.cam.tf.position = tf.position - tf.forward * 10 + new Vector3(0, 5, 0);
		g.cam.tf.LookAt(tf.position + Vector3.up * 2);
	}

	/// <summary>
	/// Resets to track.
	/// </summary>
	public virtual void resetToTrack()
    {
        if ((bool)rb)
        {
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}

		cStuckframes = 0;
		// Path-based reset applies outside arena mode and debug placement when path points exist;
		// otherwise the car returns to startTrans.
		if (Game.multiplayerMode != "arena" && !(dbMode) && Game.paths!=null && Game.paths.points.length != 0) {
			// Steps back five points first, clamped at 0, so the car lands behind where it failed.
			pCurPathNum -= 5;
			if (pCurPathNum < 0) pCurPathNum = 0;

            // With the road-only option, walks back one point at a time and casts down from 10
            // above each; it stops on the eleventh consecutive point whose hit is road above water
            // level plus 1, or at point 1. Starting at 50 with all points dry road, it stops at
            // 39.
            if (g.resetCarOnRoadOnly && type == "car" && g.water != null)
            {
				var invalidAheadCount = 0;

				for (var i = 1; i < 1000; i++) {
					pCurPathNum--;

					if (pCurPathNum < 1) {
						pCurPathNum = 1;
						break;
					}

					var hit = new RaycastHit();
					if (Physics.Raycast(((Point)Game.paths.points[pCurPathNum]).position + new Vector3(0, 10, 0), -Vector3.up, out hit, float.PositiveInfinity)) {
						if (hit.transform.name == "Collider_Road" || hit.transform.name == "road") {
							if (!(hit.point.y <= g.water.transform.position.y + 1)) {
								invalidAheadCount++;
								if (invalidAheadCount > 10) {
									break;  //found right one!
								}
								continue;
							}
						}

						// A hit that is not road, or road at or below water level plus 1, restarts
						// the count; a ray that hits nothing leaves the count unchanged.
						invalidAheadCount = 0;
					}
				}
			}

			// The car is set 2 units above the chosen point with that point's rotation.
			tf.position = ((Point) Game.paths.points[pCurPathNum]).position + new Vector3(0, 2, 0);
			tf.rotation = ((Point) Game.paths.points[pCurPathNum]).rotation;
		} else {
			tf.position = startTrans.position;
			tf.rotation = startTrans.rotation;
		}
		
		if (isPlayer) moveCamToCar();
		// Jets are lifted 60 more units after the reset.
		if (type == "jet") {
			var posy = tf.position.y + 60;
			var posv = tf.position;
			float posv2;
			posv.y = posv2 = posy;
			tf.position = posv;
		}
	}

	/// <summary>
	/// When the car collides this method triggers. Spawns FX.
	/// </summary>
	public virtual void collideFX(Vector3 pos, Vector3 norm, float mag)
    {
		// With no effect prefab nothing spawns; a living vehicle spawns it at the contact with its
		// up axis along the contact normal.
		if (fx_collide1 == null) return;
		if (!(health <= 0)) {
			var rot = Quaternion.FromToRotation(Vector3.up, norm);
			Instantiate(fx_collide1, pos, rot);
		}
	}

	/// <summary>
	/// When the car collides this method triggers.
	/// </summary>
	public virtual void OnCollisionEnter(Collision col)
    {
		// Only the player and race bots take collision damage, and none is taken in showroom
		// scenes.
		if (!(isPlayer) && !(isRaceBot)) return;
		if (inShowroom) return;
		// Damage is a tenth of the impact speed; cars take a further tenth and anything under 5 is
		// dropped, so a car needs an impact of 500 units per second, while a non-car vehicle hit
		// at 60 takes 6.
		var carHealthDmg = col.relativeVelocity.magnitude * 0.1f;

		if (type == "car") {
			carHealthDmg *= 0.1f;

			if (!(carHealthDmg >= 5)) carHealthDmg = 0;
		}

		addHealth(-carHealthDmg);
		// Effects spawn at the first contact only.
		if (col.contacts.Length > 0) collideFX(col.contacts[0].point, col.contacts[0].normal, carHealthDmg);
	}


	/// <summary>
	/// Adds some kind of aerodynamic force thingy on the car
	/// </summary>
	public virtual void CalculateAerodynamicEffect() {
		// Local forward speed, clamped so reversing counts as zero; this local shadows the lift
		// field.
		Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		float lift = Mathf.Max(0, localVelocity.z);

		if (!(rigidbody.velocity.magnitude <= 0)) {
			// aeroFactor is the squared cosine between nose and motion: 1 when moving straight
			// ahead, 0 when sliding sideways. It stays stored for CalculateJetForces and keeps its
			// previous value while stationary.
			aeroFactor = Vector3.Dot(transform.forward, rigidbody.velocity.normalized);
			aeroFactor *= aeroFactor;

			// Velocity is blended toward the nose direction at the forward speed: 50 forward,
			// aligned, with 0.02 s steps gives a blend of 1 × 50 × 0.02 × 0.02 = 0.02.
			var newVelocity = Vector3.Lerp(rigidbody.velocity, transform.forward * lift, aeroFactor * lift * aerodynamicEffect * Time.deltaTime);
			rb.velocity = newVelocity;
		}
	}

	/// <summary>
	/// Adds some kind of jet force thingy on the jet
	/// </summary>
	public virtual void CalculateJetForces() {

		// Runs the velocity alignment first so aeroFactor is current for the lift term.
		CalculateAerodynamicEffect();

        // forward throttle
		Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
		float lift = Mathf.Max(0, localVelocity.z);

		var totalForce = Vector3.zero;
		// Thrust acts along the nose, scaled by jetThrottle (0 to 1).
		totalForce += (transform.forward * jetThrottle);

		// lift / wing 
		Vector3 vNormalized = Vector3.Cross(rigidbody.velocity, transform.right).normalized;
		float liftFactor = Mathf.InverseLerp (zeroLiftSpeed, 0f, lift);

		// Lift grows with the square of forward speed, times the lift field, liftFactor from
		// InverseLerp over zeroLiftSpeed, and aeroFactor.
		float scalarLift = lift * lift * this.lift * liftFactor * aeroFactor;
		totalForce += scalarLift * vNormalized;

		// tell rigidbody
		rb.AddForce(totalForce * jetLiftCoef);
		// Above g.jetHeightLimit a downward force of the excess height times mass pulls the jet
		// back: 20 units over gives 20 × mass.
		if (!(rb.position.y <= g.jetHeightLimit))rb.AddForce(-Vector3.up * (rb.position.y - g.jetHeightLimit) * rb.mass);
	}

	/// <summary>
	/// Updates this instance.
	/// </summary>
	public virtual void Update()
    {
		// turn stays 0 for the player; the AI branch sets it and the bot turbo rule reads it.
		float turn = 0;

		// While cHideMe is positive the vehicle is parked at height 999999 every frame.
		if (cHideMe != 0) {
            cHideMe -= Time.deltaTime;
			if (!(cHideMe > 0)) cHideMe = 0;
            else {
				var posy = 999999;
				var posv = tf.position;
				float posv2;
				posv.y = posv2 = posy;
				tf.position = posv;
			}
		}

		// An inactive or hidden vehicle only counts down its respawn timer; at zero it revives and
		// then moves to a checkpoint.
		if (!(isActive) || !(cHideMe <= 0)) {
			if (!(cGotoCheckpoint <= 0)) {
				cGotoCheckpoint -= Time.deltaTime;
				if (!(cGotoCheckpoint > 0)) {
					revive();
					gotoCheckpoint();
				}
			}
		} else {

			// Local velocity is computed once here and reused by the wheel and wake visuals;
			// FixedUpdate reads the same field.
			if (rb != null) {
                relativeVelocity = tf.InverseTransformDirection(rb.velocity);

                // Visual updates are skipped for optimized distant vehicles and race bots; boats
                // and float-tire cars also update their wake effects.
                if (!optimized && !isRaceBot) {

                    if (type != "boat") {
                        if (carTypeNum > 0) {
                            UpdateWheelGraphics(relativeVelocity);

                            if (hasFloatTires)
                            {
                                UpdateBoatGraphics(relativeVelocity);
                            }
                        }
                    } else
                    {
                        UpdateBoatGraphics(relativeVelocity);
                    }
                }
			}

			// Pickups and showroom cars only settle their wheel visuals, and showroom cars also
			// lose all horizontal velocity each frame.
			if (isPickUp || inShowroom) {
				UpdateWheelGraphics(Vector3.zero);

				if (inShowroom) {
					var newVeloX = 0;
					var newVeloXV = rb.velocity;
					float newVeloXV2;
					newVeloXV.x = newVeloXV2 = newVeloX;
					rb.velocity = newVeloXV;

					var newVeloZ = 0;
					var newVeloZV = rb.velocity;
					float newVeloZV2;
					newVeloZV.z = newVeloZV2 = newVeloZ;
					rb.velocity = newVeloZV;
				}
			}
			else
			{
				// Driving logic needs Game and its player; without them Update stops here.
				if ((g == null) || (g.player == null)) return;
				if (Game.dbNetOff) waterY = Game.waterY;

				// The reset key is read only while no reset is pending; one game title uses R and
				// the others X.
				if (cCommitingSuicide == 0) {
					var suicidePress = false;

					if (Game.title == "MotorToons") {
						if (Input.GetKey (KeyCode.R)) {
							suicidePress = true;
						}
					} else if (Input.GetKey(KeyCode.X)) {
						suicidePress = true;
					}

					// In multiplayer a reset may start only when more than 10 seconds (2 with the
					// network debug flag) have passed since the last one, and sets the 3 second
					// countdown drained in FixedUpdate; pressing 4 seconds after the last reset
					// shows a 6 second wait.
					if (suicidePress && this == g.player) {
						if (Game.multiplayerMode != "") {
							var suicideTimeDelta = Time.time - prevSuicideTime;
							var maxSuicideTransferTime = 10f;

							if (Game.dbNetOff) maxSuicideTransferTime = 2f;

							if (!(suicideTimeDelta <= maxSuicideTransferTime)) {
								print("SUICIDE!!!!!!!!!!!!!!");
								cCommitingSuicide = 3;
								g.inform("..RESETING..");
								prevSuicideTime = Time.time;
							} else
								g.inform("[You cannot Reset for " + Mathf.CeilToInt(maxSuicideTransferTime - suicideTimeDelta) + " seconds]");
						} else {
							// Offline the car returns to the track at once, except in the explore
							// arena mode.
							if (Game.arenaMode != "explore") 
								resetToTrack(); 
						}
					}
				}

				// Regeneration is half of healthRegenRate per second; addHealth ignores it at full
				// health.
				addHealth(healthRegenRate * 0.5f * Time.deltaTime);
				// Nothing beyond here runs while panning, initialising, paused or unoccupied, and
				// infantry stop at the next line.
				if (g.mode == "pan" || g.mode == "init" || g.paused || !(isInCar)) return;

				if (type == "infantry") return;

				if (rb != null) {
					// During the countdown cars become kinematic so they cannot move unless free
					// roam is on; after it they become dynamic again.
					if (g.mode == "countdown" && !(countdownFreeroamActive)) {
						if (type == "car") rb.isKinematic = true;
						return;
					} else if (rb.isKinematic) {
						rb.isKinematic = false;
					}
				}

				// Race multiplayer updates path progress every frame.
				if (Game.multiplayerMode == "race") updatePathPos();

				if (isPlayer) {
					// Any key press refreshes the activity time.
					if (Input.anyKey) timeOfLastActivity = Time.time;

					// A frozen player has all inputs and turbo cleared.
					if (cFreezeMode != 0) {
						pressingTurbo = false;
						turboActive = false;
						superTurboActive = false;
						throttle = 0;
						steer = 0;
					} else {						
						// Z eases throttle toward full; otherwise the vertical axis is used. With
						// always-on thrust, jetThrottle eases toward 0 on reverse input and toward
						// 1 on forward input, keeps its value with no input, and replaces
						// throttle.
						if (Input.GetKey(KeyCode.Z))
							throttle = Mathf.Lerp(throttle, 1, Time.deltaTime * 5);
						else
						{
							throttle = Input.GetAxis("Vertical");
							if (isThrustAlwaysOn)	 {
								if (throttle < 0) jetThrottle = Mathf.Lerp(jetThrottle, 0, Time.deltaTime * 1f);
								else if (throttle > 0) jetThrottle = Mathf.Lerp(jetThrottle, 1, Time.deltaTime * 1f);
								throttle = jetThrottle;
							}
					
						}

						// The handbrake follows the throttle value just read.
						CheckHandbrake();

						if (type ==  "car" || type == "boat") {
							// Cars and boats jump only after the jump lock expires and with at
							// least two wheels grounded or while floating.
							if (cJumpLock == 0) {
								if (wheelsOnGround >= 2 || isFloating) {
									if (Input.GetKey(KeyCode.Space) && jumpEnabled) jump();
								}
							}		
						} else if (type == "jet") {
							// Jets without always-on thrust accelerate up with Space or down with
							// C at pJumpForce per second squared.
							if (!isThrustAlwaysOn) {
								if (Input.GetKey(KeyCode.Space) && jumpEnabled) rb.velocity = (rb.velocity + tf.up * pJumpForce * Time.deltaTime);
								if (Input.GetKey(KeyCode.C)) rb.velocity = (rb.velocity - tf.up * pJumpForce * Time.deltaTime);
							}
						}
					}
				} else if (((String.IsNullOrEmpty(Game.multiplayerMode) || (isRaceBot))) &&  Game.paths.points.length !=0) {

					// Offline bots and race bots steer toward pGoalPathNum: turn is the target
					// bearing divided by pi, so a target 45 degrees right gives 0.25, a steer of
					// 1.25, and with enemySpeedCoef 0.5 a throttleCoef of 0.5 - 0.3 = 0.2 before
					// scaling.
					var nextPt = (Point) Game.paths.points[pGoalPathNum];
					var localTargetPos = tf.InverseTransformPoint(nextPt.position);
					turn = Mathf.Atan2(localTargetPos.x, localTargetPos.z) / (float) Mathf.PI;
					steer = turn * enemySteerCoef;
					throttleCoef = enemySpeedCoef - Mathf.Abs(turn * enemySlowTurnsCoef);
					var numPointsDiffToPlayer = 0;

					// In race mode a bot on the player's lap that falls more than 15 points behind
					// is moved to 10 points behind the player.
					if (pCurLap == g.player.pCurLap) {
						numPointsDiffToPlayer = pCurPathNum + 1 - g.player.pCurPathNum;
						if (g.mode ==  "race" && numPointsDiffToPlayer < -15) {
							pCurPathNum = g.player.pCurPathNum - 10;

							if (pCurPathNum > 0) {
								tf.position = ((Point) Game.paths.points[pCurPathNum]).position;
								tf.rotation = ((Point) Game.paths.points[pCurPathNum]).rotation;
								print("Push lagging Enemy closer to player!");
								updatePathPos();
							}
						}
					}

					// throttleCoef then grows with top speed and is floored at 0.8: 0.2 × (1 +
					// 1.2) = 0.44 for topSpeed 120 becomes 0.8.
					var normDiff = topSpeed * 0.01f;
					throttleCoef *= 1 + normDiff;
					if (!(throttleCoef >= 0.8f))throttleCoef = 0.8f;
					throttle = 1;
				}

				// Finished bots coast to a stop with the handbrake on.
				if (enemyIsFinished) {
					throttle = 0;
					steer = 0;
					handbrake = true;
					turboActive = false;
					superTurboActive = false;
				} else {
					var tBoost = false;

					// Turbo request: players use Shift (jets also forward input), bots boost with
					// at least two wheels down and a nearly straight course, and other network
					// vehicles copy muTurboActive.
					if (isPlayer) {
						if (turboEnabled) {                      
							if (type == "jet") {
								if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z))
									tBoost = true;
								else if (Input.GetAxis("Vertical") > 0)
									tBoost = true;
							}
							
							if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
								tBoost = true;
						}
					} else if (String.IsNullOrEmpty(Game.multiplayerMode) || (isRaceBot)) {
						if (wheelsOnGround >= 2 && Mathf.Abs(turn) < 0.005f) tBoost = true;
					} else {
						tBoost = muTurboActive;
					}

					// The speed decal forces the request on; freeze mode forces it off.
					if (superTurboActive) tBoost = true;
					if (cFreezeMode != 0) tBoost = false;

					if (tBoost) {
						// While active, turbo burns turboJuiceBurnRate per second and super turbo
						// three times that on top; super turbo ends below 20, and juice is clamped
						// at 0 with the power-down sound.
						if (!(turboJuice <= 0)) {
							if (turboActive) {
								turboJuice -= Time.deltaTime * turboJuiceBurnRate;
								if (superTurboActive) turboJuice -= Time.deltaTime * turboJuiceBurnRate * 3;
							}

							if (superTurboActive && !(turboJuice >= 20)) superTurboActive = false;

							if (!(turboJuice >= 0)) {
								turboJuice = 0;

								if (turboActive) {
									sndBoost.Stop();
									sndBoost.PlayOneShot(snd_ThrustPowerdown);
								}
							}
						}

						// Turbo only starts when juice is above 20, playing the boost sound.
						if (!(turboActive) && !(turboJuice <= 20)) {
							sndBoost.Stop();
							sndBoost.PlayOneShot(snd_Boost);
							sndBoost.volume = 1;
							pressingTurbo = true;
							turboActive = true;
						}

						pressingTurbo = true;
					} else {
						// Releasing the request ends turbo and plays the power-down sound once.
						if (pressingTurbo && turboActive) {
							turboActive = false;
							superTurboActive = false;
							sndBoost.Stop();
							sndBoost.PlayOneShot(snd_ThrustPowerdown);
						}

						turboActive = false;
						superTurboActive = false;
					}

					// Refills at turboJuiceRechargeRate per second while turbo is off, and can end
					// slightly above 100 on the last frame.
					if (!(turboActive) && !(turboJuice >= 100)) turboJuice += Time.deltaTime * turboJuiceRechargeRate;

					if (!(turboJuice > 0)) {
						turboActive = false;
						superTurboActive = false;
					}


					// The driven vehicle's juice is copied into this object first; the bubble's z
					// offset is turboMeterZ × (1 - juice / 100), so 7 and 50 juice give 3.5, and
					// speedometer version 2 uses 5 as the length and shifts the result by -2.25.
					if (isPlayer && (g.turboMeter != null)) {
						if (drivingCar != null) turboJuice = drivingCar.turboJuice;

						if (Game.speedometerVers == 2) {
							turboMeterZ = 5;
							var meterZ2 = turboMeterZ - (turboJuice / 100) * turboMeterZ;
							var gtm2 = g.turboMeter.transform.localPosition;
							float gtm22;
							gtm2.z = gtm22 = meterZ2;
							g.turboMeter.transform.localPosition = gtm2;
							var gtmPosX2 = g.turboMeter.transform.localPosition.z - 2.25f;
							var gtm2X = g.turboMeter.transform.localPosition;
							float gtm2X2;
							gtm2X.z = gtm2X2 = gtmPosX2;
							g.turboMeter.transform.localPosition = gtm2X;
						} else {
							var meterZ = turboMeterZ - (turboJuice / 100) * turboMeterZ;
							var gtm = g.turboMeter.transform.localPosition;
							float gtm2;
							gtm.z = gtm2 = meterZ;
							g.turboMeter.transform.localPosition = gtm;
						}
					}

					// Active turbo forces full throttle.
					if (turboActive) throttle = 1;

					if (TurboDust != null) {
						if (turboActive)
							showChildren(TurboDust, true);
						else
							showChildren(TurboDust, false);
					}

					// Offline and race bot vehicles past their third path point count frames of
					// throttle at under 3 units per second; after more than 30 such frames they
					// are reset to the track.
					if ((String.IsNullOrEmpty(Game.multiplayerMode)) || (isRaceBot)) {
						if (pcPathsMetCurLap > 3) {
							if (throttle != 0 && !(rb.velocity.magnitude >= 3))
							{
								cStuckframes++;
								if (cStuckframes > 30) {
									print("STUCK");
									cStuckframes = 0;
									resetToTrack();
								}
							}
							else
								cStuckframes = 0;
						}
					}

					// Ground vehicles rolled between 80 and 280 degrees with no wheel grounded
					// accumulate time, and after resetTime seconds are flipped upright.
					if (type != "jet" && type != "infantry") {
						if (wheelsOnGround == 0 && tf.localEulerAngles.z > 80 && tf.localEulerAngles.z < 280) {
							resetTimer += Time.deltaTime;
                        }
                        else
                            resetTimer = 0;

						if ((resetTimer > resetTime)) FlipCar();
					}

					// Over a lake the water height comes from FixedUpdate's raycast instead of the
					// global value.
					if (isHoveringLake) waterY = hoveringLakeY; else waterY = Game.waterY;

					// More than 4 units below the water line counts as submerged; the first such
					// frame plays a splash.
					if (!(tf.position.y >= waterY - 4)) {           
						isUnderWater++;
						if (isUnderWater == 1) {
							snd.PlayOneShot(snd_Splash);
							if ((bool)fx_splash) Instantiate(fx_splash, tf.position, Quaternion.identity);
						}

						// Submerged non-boats that are not network enemies take waterDmg per
						// second, lose 3 percent of speed per frame and are pushed up in
						// proportion to depth (30 × mass per unit for jets, 5 for others); death
						// here is reported as drowning.
						if (type != "boat" && !(isNetEnemy)) {
							addHealth(-waterDmg * Time.deltaTime);
							rb.velocity = rb.velocity * 0.97f;
							
							if (type == "jet")  rb.AddForce(0, rb.mass * (waterY - 4 - tf.position.y) * 30, 0);
							else  rb.AddForce(0, rb.mass * (waterY - 4 - tf.position.y) * 5, 0);

							if (!(health > 0)) selfDestruct("Drowned!");
						}
					} else {
						isUnderWater = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// On the LateUpdate every frame event!
	/// </summary>
	public virtual void LateUpdate()
    {
		// While the bar shows, its green part scales to health / 100 and the bar scales with
		// camera distance: at 100 units with a scale coefficient of 1, hSc is 0.2 + 1.6 = 1.8,
		// giving (1.8, 1.26, 1.8 + 0.5 / armorCoef).
		if (cShowHealth != 0) {
			var heaSc = health * 0.01f;
			var heaS = healthBarGreenTF.localScale;
			float heaS2;
			heaS.y = heaS2 = heaSc;
			healthBarGreenTF.localScale = heaS;
			var c = Vector3.Distance(Camera.main.transform.position, tf.position) * 0.016f;
			var hSc = 0.2f + c * healthBarScaleCoef;

			healthBar.transform.localScale = new Vector3(hSc, hSc * 0.7f, hSc);
			var hSc2 = healthBar.transform.localScale.z + (1 / armorCoef) * 0.5f;
			var hSc3 = healthBar.transform.localScale;
			float hSc4;
			hSc3.z = hSc4 = hSc2;
			healthBar.transform.localScale = hSc3;

			// The counter drops once per frame and the bar hides when it reaches zero.
			if ((--cShowHealth) == 0 && (healthBar != null)) showChildren(healthBar, false);
		}
	}

	/// <summary>
	/// Selfs destruction.
	/// </summary>
	public virtual void selfDestruct(System.Object msg)
    {
		// Only a living vehicle is destroyed; a networked player car also forwards the message to
		// its NetCar component.
		if (!(health <= 0)) {
			addHealth(-100);

			if (isPlayer && !(String.IsNullOrEmpty(Game.multiplayerMode)) && (GetComponent("NetCar") != null)) this.gameObject.SendMessage("netSelfDestruct", msg);
		}
	}


	/// <summary>
	/// Fixeds the update
	/// </summary>
	public virtual void FixedUpdate()
    {
        // Physics waits for Game, its player and a main camera, and stops while paused.
        if (g == null) return;
		if (g.player == null)	return;
		if (!(Camera.main)) return;
		if (g.paused) return;
		// isInFront and distToCam feed the detail swap below and the skid effects.
		if (Camera.main.transform.InverseTransformPoint(tf.position).z > 0) isInFront = true;
		else isInFront = false;

		distToCam = Vector3.Distance(tf.position, Camera.main.transform.position);
		// Both timers count up in seconds of physics time.
		secsSinceKilled += Time.deltaTime;
		fallDamageProtection += Time.deltaTime;

		if (isPlayer) {
			// A pending self-reset drains one health per step, not below 2, and destroys the
			// vehicle once the countdown passes zero.
			if (!(cCommitingSuicide <= 0)) {
				cCommitingSuicide -= Time.deltaTime;
				if (!(health <= 2)) addHealth(-1);
				if (!(cCommitingSuicide >= 0)) {
					if (Application.isEditor)print("car selfDestruct:Suicide");
					selfDestruct(string.Empty);
					cCommitingSuicide = 0;
				}
			}
		}


		// Extra gravity is scaled by mass, so extraGrav acts as an acceleration independent of
		// mass.
		if (extraGrav != 0) rb.AddForce(Vector3.up * rb.mass * extraGrav);


		if (type == "infantry") {
			// Infantry that cannot swim lose one health per step while the main camera is below
			// water and are destroyed at 2 or less.
			if (!(canSwim))if (Camera.main.transform.position.y < waterY) {
				if (!(health <= 2)) addHealth(-1);
				else {
					if (Application.isEditor)print("infantry selfDestruct:Suicide");
					selfDestruct(string.Empty);
					cCommitingSuicide = 0;
				}
			}
		} else {
			if (this.rb == null) return;
			if (rb.isKinematic) return;
			// Non-player vehicles behind the camera or beyond Game.playerOptimizeDist switch to
			// the proxy mesh, hide avatar and headlights, and lose gravity unless they are bots or
			// pickups; coming back into near view reverses all of it.
			if (!isPlayer) {
				if (isInFront && distToCam <= Game.playerOptimizeDist) {
					if (optimized) {
						if (driver != null) {
							if (headlightsEnabled && (Transform)tf.FindChild("HeadlightL")) {
								((Transform)tf.FindChild("HeadlightL")).light.enabled = true;
                                
								if ((Transform)tf.FindChild("HeadlightR"))
									((Transform)tf.FindChild("HeadlightR")).light.enabled = true;
							}
						}

						showChildren(proxyVis, false);
						showChildren(carVis, true);
						if (avatar != null) avatar.SetActive(true);
						optimized = false;
						rb.useGravity = true;
					}
				} else {
					if (!(optimized)) {
						optimized = true;
						showChildren(proxyVis, true);
						showChildren(carVis, false);

						if (avatar != null) avatar.SetActive(false);

						if (headlightsEnabled && (Transform)tf.FindChild("HeadlightL")) {
							((Transform)tf.FindChild("HeadlightL")).light.enabled = false;

							if ((Transform)tf.FindChild("HeadlightR"))
								((Transform)tf.FindChild("HeadlightR")).light.enabled = false;
						}

						if (!(isBot) && !(isPickUp)) rb.useGravity = false;
					}
				}
			}
      
			var waveHeight = 0f;

			// Submerged cars lose 5 percent and tanks 2 percent of linear and angular speed per
			// step.
			if (isUnderWater != 0) {
				if (type == "car") {
					rb.velocity = rb.velocity * 0.95f;
					rb.angularVelocity = rb.angularVelocity * 0.95f;
				} else if (type == "tank") {
					rb.velocity = rb.velocity * 0.98f;
					rb.angularVelocity = rb.angularVelocity * 0.98f;
				}
			}

			var isSurfaceUnderWater = false;
            // Tires are tested against the water line raised by wheelIsOnWaterYpos, except inside
            // an underwater tunnel; a null wheel is logged instead.
            if (!(CarCam.insideUnderwaterTunnel)) {
				foreach (CarWheel w in carWheels) {
					if (w == null) {
                        print(name + ":  nickname=" + nickname + "  carTypeNum=" + carTypeNum + "  w=" + w + "  carWheels=" + carWheels + " : " + carWheels.Length);
                    } else {
						if (w.tireGraphic.position.y < waterY + wheelIsOnWaterYpos) {
							isSurfaceUnderWater = true;

							// Low-level players in the ctf arena mode see a jump hint while a tire
							// touches water, until they first jump.
							if (isPlayer && curLevel < 2 && !(Game.hasPressedJump) && Game.arenaMode == "ctf") {
								g.showStaticTxt("Press SPACE to Jump");
							}

							break;
						}
					}
				}
			}

			// isOnWater counts consecutive steps in water; leaving water clears it and the jump
			// hint.
			if (isSurfaceUnderWater) {
                isOnWater++;
            } else {
				isOnWater = 0;
				if (isPlayer && g.txt_staticInfo.text == "Press SPACE to Jump") g.showStaticTxt(string.Empty);
			}

			// A destroyed vehicle only loses 4 percent of horizontal speed per step.
			if (!(isActive)) {
				var vNewX = rb.velocity.x * 0.96f;
				var vNewVX = rb.velocity;
				float vNewVX2;
				vNewVX.x = vNewVX2 = vNewX;
				rb.velocity = vNewVX;

				var vNewZ = rb.velocity.z * 0.96f;
				var vNewVZ = rb.velocity;
				float vNewVZ2;
				vNewVZ.z = vNewVZ2 = vNewZ;
				rb.velocity = vNewVZ;
			} else {
				// Boats and floating cars read steering here and always steer with canSteer true.
				if (type == "boat" || isFloating) {
					if (cFreezeMode == 0) {
						if (Input.GetKey(KeyCode.Q))
							steer = Mathf.Lerp(steer, -1, Time.deltaTime * 5);
						else
							steer = Input.GetAxis("Horizontal");
					}

					// On the second step in water, a fall faster than 15 units per second plays a
					// splash.
					if (isOnWater == 2) {
						if (!(rb.velocity.y >= -15)) {
							snd.PlayOneShot(snd_Splash);
							Instantiate(fx_splash, tf.position, Quaternion.identity);
						}
					}

					ApplySteering(true, relativeVelocity);
					var extraWaterDrag = 0.8f;

					// In water, speed is multiplied by waterFrictCoef each step and buoyancy
					// follows depth below the surface: upward force waveHeight × mass ×
					// floatTirePushY, vertical speed cut 7 percent, and levelling torques scaled
					// by waveHeight + 1.
					if (isOnWater != 0) {
						rb.velocity = rb.velocity * waterFrictCoef;
						waveHeight = waterY - (tf.position.y + floatTireYoffset);

						if (!(waveHeight <= 0)) {
							rb.AddForce(new Vector3(0, waveHeight * rb.mass * floatTirePushY, 0));
							var yVel = rb.velocity.y * .93f;
							var yVel2 = rb.velocity;
							float yVel22;
							yVel2.y = yVel22 = yVel;
							rb.velocity = yVel2;

							rb.AddRelativeTorque(new Vector3(tf.forward.y * rb.mass * 100 * (waveHeight + 1), 0, 0));
							rb.AddRelativeTorque(new Vector3(0, 0, -tf.right.y * rb.mass * 100 * (waveHeight + 1)));
							// When moving forward and not already pitching fast, a pitch torque
							// opposite to forward speed is added; another torque couples yaw rate
							// and forward speed into roll.
							if (!(relativeVelocity.z <= 0))if (!(rb.angularVelocity.x <= -0.2f)) rb.AddRelativeTorque(new Vector3(-relativeVelocity.z * rb.mass * 0.1f, 0, 0));
							rb.AddRelativeTorque(new Vector3(0, 0, -relativeVelocity.z * rb.angularVelocity.y * rb.mass * 0.2f));
 
							// Boats keep 80 percent of their angular speed per step, floating cars
							// 95.
							if (type == "boat")
								rb.angularVelocity = rb.angularVelocity * extraWaterDrag;
							else
								rb.angularVelocity = rb.angularVelocity * 0.95f;
						}
					} else if (type == "boat") {
						// Boats out of water fall an extra 0.1 units per second each step and lose
						// half their spin.
						var velocity = rb.velocity.y - 0.1f;
						var velocity2 = rb.velocity;
						float velocity22;
						velocity2.y = velocity22 = velocity;
						rb.velocity = velocity2;
						rb.angularVelocity = rb.angularVelocity * 0.5f;
					}
				}

				var tp = type;
				
				if (tp == "car") {
					//don't let the car roll halfway then decide to pass back throttle.
					if (throttle == 0 && steer == 0 && wheelsOnGround > 2) {
						if (!(rb.velocity.magnitude >= 10)) {
							var brakeCoef = 0.8f + rb.velocity.magnitude * 0.02f;
							rb.velocity = rb.velocity * brakeCoef;
							if (!(rb.velocity.magnitude >= 2)) {
								rb.velocity = rb.velocity * 0;
								rb.angularVelocity = rb.angularVelocity * 0.5f;
							}
						}
					}

					// Grounding is recomputed each step: any grounded wheel lets the car drive,
					// and float tires on water count as driving and floating.
					canDrive = false;
					canSteer = true;
					isFloating = false;
					wheelsOnGround = 0;

					foreach (CarWheel w in carWheels) {
						if (w.collider.isGrounded) {
							canDrive = true;
							wheelsOnGround ++;
						}
					}

					if (hasFloatTires && isOnWater != 0) {
						canDrive = true;
						isFloating = true;
					}

					// When Game.cframe is a multiple of 10, a ray from 60 units above looks 100
					// down on the road layer: water under it sets lake mode and its height; road
					// clears offroad and switches to street skidmarks.
					if (Game.cframe % 10 == 0) {
						var raycastHit = new RaycastHit();
						// The layer index is masked to 0..31 before shifting into a bit mask.
						var distToCurRoadMask = 1 << (LayerMask.NameToLayer("Collider_Road") & 31);

						if (Physics.Raycast(tf.position + tf.up * 60, -tf.up, out raycastHit, 100, distToCurRoadMask)) {
							if (raycastHit.collider.tag == "Water") {
								isHoveringLake = true;
								hoveringLakeY = raycastHit.point.y;
							} else {
								isHoveringLake = false;

								if (isOffroad) {
									isOffroad = false;

									if (g.groundType != "snow") {
										skidmarks = skidmarks_Street;

										SetUpSkidmarks();

										// Breaking every skid chain makes new marks start fresh in
										// the new skidmark object.
										foreach (CarWheel wh in carWheels) wh.lastSkidmark = -1;
									}
								}
							}
						} else {
							isHoveringLake = false;

							// With no road hit and two wheels down, a shorter ray from 3 above
							// reaching 20 down confirms leaving the road, and skidmarks follow the
							// ground type; snow keeps its marks.
							if (wheelsOnGround >= 2) if (!(Physics.Raycast(tf.position + tf.up * 3, -tf.up, out raycastHit, 20, distToCurRoadMask))) if (!(isOffroad)) {
										isOffroad = true;

										if (g.groundType != "snow") {
											switch (g.groundType) {
                                                case "street":
                                                    skidmarks = skidmarks_Street;
                                                    break;
                                                case "dirt":
                                                    skidmarks = skidmarks_Dirt;
                                                    break;
                                                case "mud":
                                                    skidmarks = skidmarks_Dirt;
                                                    break;
											}

											SetUpSkidmarks();

											foreach (CarWheel wh in carWheels) wh.lastSkidmark = -1;
										}
									}
						}
					}

					// Offroad cars are slowed by g.slowerOffroadCoef each step when that option is
					// on.
					if (isOffroad && g.isSlowerOffroad) rb.velocity = rb.velocity * g.slowerOffroadCoef;
				} else if (tp == "boat") {
					// Boats count as four wheels grounded on water and can drive there, or
					// anywhere with turbo.
					if (isOnWater > 0) wheelsOnGround = 4;
					else wheelsOnGround = 0;

					canDrive = (isOnWater != 0);
					canSteer = true;
					if (turboActive) canDrive = true; //anything with a prop.
				} else if (tp == "jet") {
					// An open options menu disables jet control.
					if (Game.optionsMenuVisible) {
						canDrive = false;
						canSteer = false;					
					} else {
						canDrive = true;
						canSteer = true;
						// Jets keep only 30 percent of their angular speed each step.
						rb.angularVelocity = rb.angularVelocity * 0.3f;

						if (isPlayer && cFreezeMode == 0) {
							// The mouse position is clamped to the screen before it becomes an
							// aim.
							var mousePos = Input.mousePosition;
							mousePos.x = Mathf.Clamp(mousePos.x, 0, Screen.width);
							mousePos.y = Mathf.Clamp(mousePos.y, 0, Screen.height);

							// Outside cockpit view the jet turns toward the point 1000 units along
							// the camera ray through the mouse; airborne roll is -(mouseX -
							// width/2) × 0.2 clamped to ±75, so x 1420 on a 1920-wide screen gives
							// -100, clamped to -75, and pitch is -(mouseY - height/2) × 0.18
							// clamped to -45..65, minus 10.
							if (!(CarCam.viewModeCockpit)) {
								var rayEnd = new Vector3();
								rayEnd = Camera.main.ScreenPointToRay(mousePos).GetPoint(1000);
								var jetTargetTF = (Quaternion)Quaternion.LookRotation(rayEnd - tf.position);
								wheelsOnGround = 0;

								foreach (CarWheel w in carWheels) {
									if (w.collider.isGrounded) wheelsOnGround ++;
								}

								if (wheelsOnGround == 0) {
									var zRotLimit = -(mousePos.x - (Screen.width / 2)) * 0.2f;
									zRotLimit = Mathf.Clamp(zRotLimit, -75, 75);
									var ejeulera = zRotLimit;
									var ejeuler2 = jetTargetTF.eulerAngles;
									float ejeuler22;
									ejeuler2.z = ejeuler22 = ejeulera;
									jetTargetTF.eulerAngles = ejeuler2;
								}

								var xRotLimit = Mathf.Clamp(-(mousePos.y - (Screen.height / 2)) * 0.18f, -45, 65);
								var exeulera = xRotLimit - 10;
								var exeuler2 = jetTargetTF.eulerAngles;
								float exeuler22;
								exeuler2.x = exeuler22 = exeulera;
								jetTargetTF.eulerAngles = exeuler2;
								// The turn is a slerp toward that rotation at jetSpeedRot per
								// second.
								tf.rotation = Quaternion.Slerp(tf.rotation, jetTargetTF, jetSpeedRot * Time.deltaTime);
							} else {
								//cockpit camera
								var jetRotY = -(mousePos.y - Screen.height * 0.5f) * 0.13f * jetSpeedRot * Time.deltaTime;
								// In cockpit view the mouse offset from the screen centre rotates
								// the jet directly: pitch at 0.13 and roll at 0.1 degrees per
								// pixel, times jetSpeedRot, per second.
								tf.Rotate(jetRotY, 0, 0);
								var jetRotX = -(mousePos.x - Screen.width * 0.5f) * 0.1f * jetSpeedRot * Time.deltaTime;
								tf.Rotate(0, 0, jetRotX);
							}
						} else if (cFreezeMode > 0) {
							// A frozen jet is held still.
							rb.velocity = Vector3.zero;
						}
					}
				}

				// In water with wheels down, yaw speed is cut to 1 percent.
				if ((isOnWater != 0) && (wheelsOnGround > 0)) {
					var angularVelo = rb.angularVelocity.y * .01f;
					var angularVelo2 = rb.angularVelocity;
					float angularVelo22;
					angularVelo2.y = angularVelo22 = angularVelo;
					rb.angularVelocity = angularVelo2;
				}

				// Engine power updates before ApplyThrottle reads it.
				CalculateEnginePower(relativeVelocity);


				// Empty vehicles get no input and lose 2 percent of horizontal speed per step, and
				// empty pickup jets are pushed down with 30 × mass.
				if (!(isInCar)) {
					canDrive = false;
					canSteer = false;
					throttle = 0;
					steer = 0;
					var vNewX = rb.velocity.x * 0.98f;
					var vNewY = rb.velocity.y;
					var vNewZ = rb.velocity.z * 0.98f;
					rb.velocity = new Vector3(vNewX, vNewY, vNewZ);
					if (type == "jet" && isPickUp)rb.AddForce(-Vector3.up * 30 * rb.mass);
				} else {
					// Occupied vehicles apply throttle, then steering for cars, tanks and jets;
					// grounded non-jets lose 1 percent of speed per step.
					ApplyThrottle(canDrive, relativeVelocity);
					
					if (type == "car" || type == "tank" || type == "jet") {
                        ApplySteering(canSteer, relativeVelocity);
                        if (wheelsOnGround > 0 && type != "jet") rb.velocity = rb.velocity * 0.99f;
					}
				}

				// The jump lock counts down in physics steps.
				if (cJumpLock != 0) cJumpLock --;
				// Spin above maxAngVel is halved each step.
				if (!(rb.angularVelocity.magnitude <= maxAngVel))rb.angularVelocity = rb.angularVelocity * 0.5f;
			}
		}
	}

	/// <summary>
	/// A player Car jumps through the air.
	/// </summary>
	public virtual void jump()
    {
		// The first jump clears the jump hint for the rest of the session.
		if (isPlayer && !Game.hasPressedJump) {
			Game.hasPressedJump = true;
			g.showStaticTxt(string.Empty);
		}

		// Blocks further jumps for 50 physics steps.
		cJumpLock = 50;
		snd.PlayOneShot(snd_Jump, 0.4f);
		// Adds pJumpForce to vertical speed; cars on water get half again (30 + 15 = 45 with
		// defaults) and lose 80 percent of spin, while boats are capped at pJumpForce upward.
		var vJump = rb.velocity.y + pJumpForce;
		var vJump2 = rb.velocity;
		float vJump22;
		vJump2.y = vJump22 = vJump;
		rb.velocity = vJump2;

		if (type == "car") {
			if (isOnWater != 0) {
				var vJump3 = rb.velocity.y + pJumpForce * 0.5f;
				var vJump4 = rb.velocity;
				float vJump42;
				vJump4.y = vJump42 = vJump3;
				rb.velocity = vJump4;
			}

			rb.angularVelocity = rb.angularVelocity * 0.2f;
		} else if (type == "boat") {
			if (!(rb.velocity.y <= pJumpForce)) {
				var vJump5 = pJumpForce;
				var vJump6 = rb.velocity;
				float vJump62;
				vJump6.y = vJump62 = vJump5;
				rb.velocity = vJump6;
			}
		}
	}

	/// <summary>
	/// Manages when the player car hand brakes and when he/she stops.
	/// </summary>
	public virtual void CheckHandbrake()
    {
		// Reverse input or freeze engages the handbrake: tail lights on and a single 2.5 percent
		// speed cut on the step it engages; releasing it turns the lights off.
		if (throttle < 0 || cFreezeMode != 0) {
			if (!(handbrake)) {
				handbrake = true;
				
                if (TailLightL != null) {
					TailLightL.enabled = true;
					TailLightR.enabled = true;
				}

				if ((bool)rb) rb.velocity = rb.velocity * 0.975f;
			}
		} else {
			if (handbrake) {
				handbrake = false;
				if (TailLightL != null) {
					TailLightL.enabled = false;
					TailLightR.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Recalcutes the car's orientation and move the cars position up to avoid geometry issues.
	/// </summary>
	public virtual void FlipCar()
    {
		// LookRotation with the forward vector and world up removes roll while keeping heading;
		// the car rises 0.5 units (2.5 for tanks), spin is cut 20 percent and engine power reset.
		tf.rotation = Quaternion.LookRotation(tf.forward);
		tf.position = tf.position + Vector3.up * 0.5f;
		if (type == "tank") tf.position = tf.position + Vector3.up * 2;
		rb.angularVelocity = rb.angularVelocity * 0.8f;
		resetTimer = 0;
		currentEnginePower = 0;
	}

	/// <summary>
	/// Updates the visual representation of the wheels.
	/// </summary>
	public virtual void UpdateWheelGraphics(Vector3 relativeVelocity)
    {
        // Besides placing and spinning wheel visuals, this tunes grip, slip boost, spray, smoke
        // and skidmarks from each wheel's ground contact.
        wheelCount = -1;

		foreach (CarWheel w in carWheels) {
			wheelCount += 1;
			// Tanks process only their first two wheels.
			if (type == "tank" && !(wheelCount <= 1)) return;
			var myCollider = w.collider;
			var wh = new WheelHit();
			var newPos = new Vector3();

			if (myCollider.GetGroundHit(out wh)) { //is ground

				// Only the first wheel computes grip: baseline stiffness minus speed times a
				// coefficient (0.5 - 100 × 0.0005 = 0.45 on road), floored at half of
				// skidSidewaysCoef; the other wheels copy its current value.
				if (wheelCount == 0) { //if first wheel on array...
					if (isOffroad) {
						var stiffnessVelo = sidewaysStiffness - rb.velocity.magnitude * skidSidewaysOffroadCoef;
						var w2 = myCollider.sidewaysFriction;
						float w22;
						w2.stiffness = w22 = stiffnessVelo;
						myCollider.sidewaysFriction = w2;
					} else {
						var stiffnessVelo2 = sidewaysStiffness - rb.velocity.magnitude * skidSidewaysCoef;
						var w2 = myCollider.sidewaysFriction;
						float w22;
						w2.stiffness = w22 = stiffnessVelo2;
						myCollider.sidewaysFriction = w2;
					}

					if (!(myCollider.sidewaysFriction.stiffness >= skidSidewaysCoef * 0.5f)) {
						var newStiffVal = skidSidewaysCoef * 0.5f;
						var ws = myCollider.sidewaysFriction;
						float ws2;
						ws.stiffness = ws2 = newStiffVal;
						myCollider.sidewaysFriction = ws;
					}
				} else {
					var stiffnessFirstWheel = carWheels[0].collider.sidewaysFriction.stiffness;
					var w2 = myCollider.sidewaysFriction;
					float w22;
					w2.stiffness = w22 = stiffnessFirstWheel;
					myCollider.sidewaysFriction = w2;
				}

				// The visual sits at the contact height in the collider's space plus the radius,
				// so the tire rests on the ground; tank visuals are not moved.
				if (type != "tank") w.wheelGraphic.localPosition = new Vector3(0, myCollider.transform.InverseTransformPoint(wh.point).y + myCollider.radius, 0);
				w.wheelVelo = rb.GetPointVelocity(wh.point);

				// A wheel point speed of 2000 or more is treated as a physics blow-up: non-player
				// bodies, or any body faster than 10000, are stopped.
				if (Mathf.Abs(w.wheelVelo.magnitude) >= 2000) {
					if (!(isPlayer) || !(rb.velocity.magnitude <= 10000)) rb.velocity = new Vector3(0, 0, 0);

					if (Application.isEditor) {
						print("WARNING:w.wheelVelo=" + w.wheelVelo);
						print("WARNING:wh.point=" + wh.point);
					}
				}

				// groundSpeed is the contact velocity in the wheel's own axes: z rolling, x
				// sideways.
				if (!(Mathf.Abs(w.wheelVelo.magnitude) >= 2000)) w.groundSpeed = w.wheelGraphic.InverseTransformDirection(w.wheelVelo);
				else {
					if (!(isPlayer)) rb.velocity = new Vector3(0, 0, 0);
					if (Application.isEditor) {
						print("WARNING:w.wheelVelo=" + w.wheelVelo + "   -  MAGNITUDE:" + w.wheelVelo.magnitude + "   rb.velocity=" + rb.velocity);
						print("relativeVelocity=" + relativeVelocity + "  -  position=" + tf.position + "   -  cHideMe=" + cHideMe);
					}
				}

				var isUnderWaterTirePos = false;

				// A collider within 1 unit of the water line counts as in water for spray and
				// suppresses skidmarks.
				if (myCollider.transform.position.y <= waterY + 1) isUnderWaterTirePos = true;

				// Every third frame, a wheel in water moving faster than 2 and within 300 units of
				// the camera throws spray and slows the car by 0.2 percent.
				if (!(w.groundSpeed.magnitude <= 2) && Game.cframe % 3 == 0) { //2 is slowest kick up when revving tires.
					if (!(distToCam >= 300)) {
						if (splash_Tire_FX != null) {
							if (isUnderWaterTirePos) {
								isUnderWaterTirePos = true;
								var splashStreamForward = (GameObject) Instantiate(splash_Tire_FX, myCollider.transform.position, Quaternion.identity);
								rb.velocity = rb.velocity * 0.998f;
							}
						}
					}
				}

				// velX is sideways slip beyond skidThresh: with the default 20, a sideways speed
				// of 35 gives 15.
				var velX = Mathf.Abs(w.groundSpeed.x) - skidThresh;

				// On road, slipping more sideways than forward gives a small push: speed is
				// multiplied by 1 + excess × 0.000025 (1.001 for an excess of 40) and a forward
				// force of speed × mass × 0.13 is added, for excesses up to 200 and speeds under
				// 200.
				if (!(isOffroad) && !(Mathf.Abs(w.groundSpeed.x) <= 0.1f)) {
					var fXzRatio = Mathf.Abs(w.groundSpeed.x) - Mathf.Abs(w.groundSpeed.z);

					if (!(fXzRatio <= 0)) {
						if (!(rb.velocity.magnitude >= 200)) {
							if (fXzRatio <= 200) {
								var torqueRatio = 1 + (fXzRatio * 0.000025f);

								if (!(torqueRatio <= 0.01f) && !(torqueRatio >= 2)) {
									rb.velocity = rb.velocity * torqueRatio;
									rb.AddRelativeForce(new Vector3(0, 0, rb.velocity.magnitude * rb.mass * 0.13f));
								} else {
									if (Application.isEditor)print("WARNING: Ratio=" + fXzRatio);
								}
							} else {
								if (Application.isEditor)print("WARNING: Ratio=" + fXzRatio);
							}

							// When velX exceeds twice skidThresh (sideways speed over 60 with
							// defaults) the car loses 0.25 percent of speed.
							if (!(velX <= skidThresh * 2)) rb.velocity = rb.velocity * 0.9975f; //an alternative to angular velocity clamp to counter crazy vertical rolling at high speeds
						}
					}
				}

				if (!(isUnderWaterTirePos)) {
					if ((bool) skidmarks == true) {
						if (!(distToCam >= 300)) {
							// Smoke velocity starts from the emitter's velocities in world space,
							// plus 5 percent of the wheel velocity per puff.
							var ev = tf.TransformDirection(skidSmoke.localVelocity) + skidSmoke.worldVelocity;

							// Offroad, every fifth frame emits one smoke puff per moving wheel.
							if (Game.cframe % 5 == 0 && isOffroad) {
								if (!(w.wheelVelo.magnitude <= 1))skidSmoke.Emit(wh.point + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)), ev + w.wheelVelo * 0.05f, Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(velX * 0.1f, 0.5f, 1), Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy), Color.white);
							}

							// Emission waits until 0.02 s have accumulated for this wheel while a
							// chain is open; a broken chain emits at once.
							if (!(skidmarkTime[(int)wheelCount] >= 0.020f) && w.lastSkidmark != -1) skidmarkTime[(int)wheelCount] = skidmarkTime[(int)wheelCount] + Time.deltaTime;
							else {
								var markTime = skidmarkTime[(int)wheelCount] != 0 ? skidmarkTime[(int)wheelCount] : Time.deltaTime;
								skidmarkTime[(int)wheelCount] = 0;
								// Smoke only appears with velX above zero and fills the gap since
								// the last emission: at 50 per second, last time 10.00 and now
								// 10.05, it emits 503 - 500 + 1 = 4 puffs at fractions 0, 0.4, 0.8
								// and 1 along the path.
								if (!(velX <= 0))if (w.lastSkidmark != -1) {
										var perSec = Random.Range(skidSmoke.minEmission, skidSmoke.maxEmission);//is usually 50/s
										var lastEmitDelta = w.lastEmitTime * perSec;
										var currTimer = Time.time * perSec;
										var countPerSec = Mathf.CeilToInt(currTimer) - Mathf.CeilToInt(lastEmitDelta);
										var lastEmitCeil = Mathf.CeilToInt(lastEmitDelta);

										for (var i = 0; i <= countPerSec; i++) {
											var timeBetween = Mathf.InverseLerp(lastEmitDelta, currTimer, lastEmitCeil + i);
											skidSmoke.Emit(Vector3.Lerp(w.lastEmitPosition, wh.point, timeBetween) + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)), ev + w.wheelVelo * 0.05f, Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(velX * 0.1f, 0.5f, 1), Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy), Color.white);
										}
									} else
										skidSmoke.Emit(wh.point + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)), ev + w.wheelVelo * 0.05f, Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(velX * 0.1f, 0.5f, 1), Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy), Color.white);

								// Skidmarks and skid sound need velX above skidmarksThresh
								// (sideways over 35 with defaults) or the handbrake while moving.
								if (velX > skidmarksThresh || handbrake && !(Mathf.Abs(relativeVelocity.z) <= 1)) {
									if (isPlayer) sound.Skid(Mathf.Clamp01(velX * 0.05f));

									if (!(optimized)) {
										// A gap over 30 units starts a new chain; a mark is added
										// only after moving beyond the skidmark object's minimum
										// distance, placed ahead by velocity × markTime, with
										// strength velX × 0.1 times the share of the spring force.
										var distPosToCur = Vector3.Distance(wh.point, w.lastEmitPosition);
										if (!(distPosToCur <= 30)) w.lastSkidmark = -1;

										if (!(distPosToCur <= skidmarks.minDistance)) {
											w.lastEmitPosition = wh.point;
											w.lastEmitTime = Time.time;
											w.lastSkidmark = skidmarks.AddSkidMark(wh.point + rb.velocity * markTime, wh.normal, velX * 0.1f * Mathf.Clamp01(wh.force / myCollider.suspensionSpring.spring), w.lastSkidmark, skidmarkWidth);
										}
									}
								}
							}
						}
					}
				}
			} else {
                // NOT ON GROUND

				if (type != "tank") {  
					// Airborne wheels drift toward half the suspension travel below their collider
					// at wheelGraphicPosLerpCoef per second.
					newPos = myCollider.transform.position + -tf.up * myCollider.suspensionDistance * 0.5f;
					w.wheelGraphic.position = Vector3.Lerp(w.wheelGraphic.position, newPos, Time.deltaTime * wheelGraphicPosLerpCoef);
				}

				// Steering wheels' recorded speed decays 10 percent per frame, while drive wheels
				// are multiplied by 0.9 × (1 - throttle), so full throttle zeroes it; airborne
				// wheels also break their skid chain.
				if (w.steerWheel) w.wheelVelo = w.wheelVelo * 0.9f;
				else w.wheelVelo = w.wheelVelo * (0.9f * (1 - throttle));
				if ((bool) skidmarks) w.lastSkidmark = -1;
			}

			// Floating cars spin their tires at the vehicle's speed.
			if (isFloating) w.groundSpeed.z = relativeVelocity.magnitude;

			// Front wheels turn their steer column to steer × handlingCoef × 20 degrees (40 at
			// full lock with handling 2) and spin at groundSpeed / radius radians per second in
			// degrees: 10 units per second on radius 0.5 is about 1146 degrees per second.
			if (w.steerWheel) {
				var euler = w.wheelGraphic.parent.localEulerAngles;
				euler.y = steer * handlingCoef * 20;
				w.wheelGraphic.parent.localEulerAngles = euler;
				w.tireGraphic.Rotate(Vector3.right * (w.groundSpeed.z / myCollider.radius) * Time.deltaTime * 57.29578f);
			} else if (w.driveWheel) {
				// Drive wheels stay still under the handbrake unless rolling backward, and skip
				// spinning for a zero radius or speeds of 1000 or more.
				if (handbrake && !(relativeVelocity.z < 0)) continue;

				if (!(myCollider.radius <= 0)) {
					if (!(Mathf.Abs(w.groundSpeed.z) >= 1000)) w.tireGraphic.Rotate(Vector3.right * (w.groundSpeed.z / myCollider.radius) * Time.deltaTime * 57.29578f);
					else if (Application.isEditor) print("WARNING: w.groundSpeed.z=" + w.groundSpeed.z);
				} else
					print("WARNING:wheel.radius=" + myCollider.radius);
			}
		}
	}

	/// <summary>
	/// Updates boat graphics.
	/// </summary>
	public virtual void UpdateBoatGraphics(Vector3 relativeVelocity)
    {
		// On water, a wake segment spawns 4 units behind at waterY + 0.2 once the vehicle has
		// moved about 3 × worldScaleCoef plus a random 1 to 3 units from the last one; the x and z
		// parts of its local rotation quaternion are cleared.
		if (isOnWater != 0) {
			if (!(Vector3.Distance(prevWakeSegPos, tf.position) <= 3 * g.worldScaleCoef + Random.Range(1f, 3f))) {
				var clone = (WakeSeg) Instantiate(wakeSeg, tf.position, tf.rotation);
				clone.setParent(this);
				clone.transform.position = clone.transform.position + -tf.forward * 4;
				var clonePosy = waterY + 0.2f;
				var transPosVector = clone.transform.position;
				float transPosVector2;
				transPosVector.y = transPosVector2 = clonePosy;
				clone.transform.position = transPosVector;
				var transLocalRot = 0;
				var transLocalRot2 = clone.transform.localRotation;
				float transLocalRot22;
				transLocalRot2.x = transLocalRot22 = transLocalRot;
				clone.transform.localRotation = transLocalRot2;

				var transLocalRot3 = 0;
				var transLocalRot4 = clone.transform.localRotation;
				float transLocalRot42;
				transLocalRot4.z = transLocalRot42 = transLocalRot3;
				clone.transform.localRotation = transLocalRot4;
				prevWakeSegPos = tf.position;
			}
		}

		// The right spray's sideways speed is 10 percent of forward speed plus 1.2 × sideways
		// speed, clamped to 0..100: local velocity (5, 0, 20) scaled by 0.9 gives 1.8 + 5.4 = 7.2.
		var invRotVelo = tf.InverseTransformDirection(rb.velocity) * 0.9f;
		var sideVelo = Mathf.Abs(invRotVelo.z) * 0.1f + invRotVelo.x * 1.2f;
		var clampedSideVelo = Mathf.Clamp(sideVelo, 0, 100);
		var clampedSideVeloVec = wakeSprayR.particleEmitter.localVelocity;
		float clampedSideVeloVec2;
		clampedSideVeloVec.x = clampedSideVeloVec2 = clampedSideVelo;
		wakeSprayR.particleEmitter.localVelocity = clampedSideVeloVec;

		// The spray falls at 20 percent of the sideways speed, and its local z velocity is half
		// the forward speed.
		var invRotVeloFwd = -Mathf.Abs(invRotVelo.x) * 0.2f;
		var invRotVeloFwdVec = wakeSprayR.particleEmitter.worldVelocity;
		float invRotVeloFwdVec2;
		invRotVeloFwdVec.y = invRotVeloFwdVec2 = invRotVeloFwd;
		wakeSprayR.particleEmitter.worldVelocity = invRotVeloFwdVec;

		var mulInvRotVelo = invRotVelo.z * 0.5f;
		var invRotVeloVec = wakeSprayR.particleEmitter.localVelocity;
		float invRotVeloVec2;
		invRotVeloVec.z = invRotVeloVec2 = mulInvRotVelo;
		wakeSprayR.particleEmitter.localVelocity = invRotVeloVec;

		// Off water the spray shrinks 2 percent per frame; on water its minimum size is 2.5
		// percent of the speed and its maximum twice that.
		if (isOnWater == 0) {
			wakeSprayR.particleEmitter.minSize = wakeSprayR.particleEmitter.minSize * 0.98f;
			wakeSprayR.particleEmitter.maxSize = wakeSprayR.particleEmitter.maxSize * 0.98f;
		} else {
			wakeSprayR.particleEmitter.minSize = rb.velocity.magnitude * 0.025f;
			wakeSprayR.particleEmitter.maxSize = wakeSprayR.particleEmitter.minSize * 2;
		}

		// The spray sits sideways at 30 percent of its maximum size, pushed out another 3 ×
		// wakeSprayXCoef for float tires.
		var wake1 = wakeSprayR.particleEmitter.maxSize * 0.3f;
		var wakeSpr1 = wakeSprayR.transform.localPosition;
		float wakeSpr1Vec;
		wakeSpr1.x = wakeSpr1Vec = wake1;
		wakeSprayR.transform.localPosition = wakeSpr1;

		if (hasFloatTires) {
			var wake2 = wakeSprayR.transform.localPosition.x + 3 * wakeSprayXCoef;
			var wakeSpr2 = wakeSprayR.transform.localPosition;
			float wakeSpr22;
			wakeSpr2.x = wakeSpr22 = wake2;
			wakeSprayR.transform.localPosition = wakeSpr2;
		}

		// The rear right spray copies the front right's velocity, size and x position.
		if ((bool)wakeSprayRB) {
			wakeSprayRB.particleEmitter.localVelocity = wakeSprayR.particleEmitter.localVelocity;
			var WakeVeloY = wakeSprayR.particleEmitter.worldVelocity.y;
			var WakeSprayRBWorldVec = wakeSprayRB.particleEmitter.worldVelocity;
			float WakeSprayRBWorldVec2;
			WakeSprayRBWorldVec.y = WakeSprayRBWorldVec2 = WakeVeloY;
			wakeSprayRB.particleEmitter.worldVelocity = WakeSprayRBWorldVec;

			wakeSprayRB.particleEmitter.minSize = wakeSprayR.particleEmitter.minSize;
			wakeSprayRB.particleEmitter.maxSize = wakeSprayR.particleEmitter.maxSize;
			var WakeSprayRBpos = wakeSprayR.transform.localPosition.x;
			var wSprRBposV = wakeSprayRB.transform.localPosition;
			float wSprRBposV2;
			wSprRBposV.x = wSprRBposV2 = WakeSprayRBpos;
			wakeSprayRB.transform.localPosition = wSprRBposV;
		}

		// The left spray mirrors the right with forward speed subtracted and is clamped to
		// -100..0; the example above gives -1.8 + 5.4 = 3.6, clamped to 0.
		var sideVelo2 = -(Mathf.Abs(invRotVelo.z) * 0.1f) + invRotVelo.x * 1.2f;
		var clampedSideVelo2 = Mathf.Clamp(sideVelo2, -100, 0);
		var clampVelo = wakeSprayL.particleEmitter.localVelocity;
		float clampVelo2;
		clampVelo.x = clampVelo2 = clampedSideVelo2;
		wakeSprayL.particleEmitter.localVelocity = clampVelo;

		var invRotVeloFwdMinus = -Mathf.Abs(invRotVelo.x) * 0.2f;
		var invRotVeloFwd2 = wakeSprayL.particleEmitter.worldVelocity;
		float invRotVeloFwd22;
		invRotVeloFwd2.y = invRotVeloFwd22 = invRotVeloFwdMinus;
		wakeSprayL.particleEmitter.worldVelocity = invRotVeloFwd2;

		var invRotVeloZ = invRotVelo.z * 0.5f;
		var invRotVeloZVector = wakeSprayL.particleEmitter.localVelocity;
		float invRotVeloZVector2;
		invRotVeloZVector.z = invRotVeloZVector2 = invRotVeloZ;
		wakeSprayL.particleEmitter.localVelocity = invRotVeloZVector;

		if (isOnWater == 0) {
			wakeSprayL.particleEmitter.minSize = wakeSprayL.particleEmitter.minSize * 0.98f;
			wakeSprayL.particleEmitter.maxSize = wakeSprayL.particleEmitter.maxSize * 0.98f;
		} else {
				wakeSprayL.particleEmitter.minSize = rb.velocity.magnitude * 0.025f;
				wakeSprayL.particleEmitter.maxSize = wakeSprayL.particleEmitter.minSize * 2;
		}

		var wake1Neg = -wakeSprayL.particleEmitter.maxSize * 0.3f;
		var wakeSpr1Neg = wakeSprayL.transform.localPosition;
		float wakeSpr1Neg2;
		wakeSpr1Neg.x = wakeSpr1Neg2 = wake1Neg;
		wakeSprayL.transform.localPosition = wakeSpr1Neg;

		if (hasFloatTires) {
			var wake2 = wakeSprayL.transform.localPosition.x - 3 * wakeSprayXCoef;
			var wakeSpr = wakeSprayL.transform.localPosition;
			float wakeSpr2;
			wakeSpr.x = wakeSpr2 = wake2;
			wakeSprayL.transform.localPosition = wakeSpr;
		}
     

		// The rear left spray copies the front left.
		if ((bool)wakeSprayLB) {
			wakeSprayLB.particleEmitter.localVelocity = wakeSprayL.particleEmitter.localVelocity;
			var invLeftVelo = wakeSprayL.particleEmitter.worldVelocity.y;
			var wsLRBworldVelo = wakeSprayLB.particleEmitter.worldVelocity;
			float wsLRBworldVelo2;
			wsLRBworldVelo.y = wsLRBworldVelo2 = invLeftVelo;
			wakeSprayLB.particleEmitter.worldVelocity = wsLRBworldVelo;

			wakeSprayLB.particleEmitter.minSize = wakeSprayL.particleEmitter.minSize;
			wakeSprayLB.particleEmitter.maxSize = wakeSprayL.particleEmitter.maxSize;
			var WakeSprayLBposX = wakeSprayL.transform.localPosition.x;
			var wsLBtranslouPos = wakeSprayLB.transform.localPosition;
			float wsLBtranslouPos2;
			wsLBtranslouPos.x = wsLBtranslouPos2 = WakeSprayLBposX;
			wakeSprayLB.transform.localPosition = wsLBtranslouPos;
		}
	}

	/// <summary>
	/// Calculates the enginepower and gear.
	/// </summary>
	public virtual void CalculateEnginePower(Vector3 relativeVelocity)
    {
        // Power drops 200 per second without throttle and 300 when throttle opposes motion;
        // Mathf.Sign counts 0 as positive, so a stopped car pressing forward counts as matching.
        if (throttle == 0) currentEnginePower -= Time.deltaTime * 200;
		else if (HaveTheSameSign(relativeVelocity.z, throttle)) {
			// When matching, power rises by 200 × EvaluateNormPower per second, with normPower
			// twice the share of the top gear's force: the factor is 10 at 0, 5.5 at 0.5, 1 at 1
			// and 0.1 at 2.
			var normPower = currentEnginePower / engineForceValues[engineForceValues.Length - 1] * 2;
			currentEnginePower += Time.deltaTime * 200 * EvaluateNormPower(normPower);
		} else currentEnginePower -= Time.deltaTime * 300;

		// Power is clamped to the current gear's band: 0..engineForceValues[0] in gear 0,
		// otherwise between the previous and current gear values.
		if (currentGear == 0) currentEnginePower = Mathf.Clamp(currentEnginePower, 0, engineForceValues[0]);
		else currentEnginePower = Mathf.Clamp(currentEnginePower, engineForceValues[currentGear - 1], engineForceValues[currentGear]);
	}

	/// <summary>
	/// Applies acceleration/topspeed values to the RigidBody.
	/// </summary>
	public virtual void ApplyThrottle(bool canDrive, Vector3 relativeVelocity)
    {
        // Jets add their thrust and lift before the wheel force.
        if (type == "jet") CalculateJetForces();
		var forceValue = 0f;
		var brakeValue = 0f;
		
		if (canDrive || turboActive) {
			// Throttle with the motion drives at currentEnginePower × mass; against it, it brakes
			// with the first gear's force × mass × brakeCoef.
			if (HaveTheSameSign(relativeVelocity.z, throttle)) forceValue = Mathf.Sign(throttle) * currentEnginePower * rb.mass;
			else brakeValue = Mathf.Sign(throttle) * engineForceValues[0] * rb.mass * brakeCoef;
			
		    // Driving in water with wheels down doubles the force.
		    if (isOnWater != 0 && wheelsOnGround > 0) forceValue *= 2f;

			// Turbo multiplies by turboThrottleCoef and super turbo also by g.superTurboCoef;
			// boats lose 80 percent out of water, other vehicles gain 20 percent in water.
			if (turboActive) {
				forceValue *= turboThrottleCoef;
				if (superTurboActive) forceValue *= g.superTurboCoef;

				if (type == "boat") {
					if (isOnWater == 0) forceValue *= 0.2f;
				} else {
					if (isOnWater != 0) forceValue *= 1.2f;
				}
			}

			if (throttle != 0) {
				// Jets scale the drive force again by jetThrottle; the brake force is added
				// without throttleCoef.
				if (type == "jet") forceValue *= jetThrottle;
				var f = tf.forward * Time.deltaTime * (forceValue * throttleCoef + brakeValue);

				// On land with fewer than four wheels down the force is rescaled: 3 wheels give
				// 5/4 = 1.25, 2 give 5/3 × 0.2 ≈ 0.33, 1 gives 2.5 × 0.2 = 0.5, none gives 5 × 0.2
				// × 0.3 = 0.3.
				if (isOnWater == 0 && wheelsOnGround < 4) {
					f = f * 5 / (wheelsOnGround + 1);

					if (wheelsOnGround <= 2) f *= 0.2f;
					if (wheelsOnGround == 0) f *= 0.3f;
				}

				rb.AddForce(f);
			}
		}
	}

	/// <summary>
	/// Applies the steering.
	/// </summary>
	public virtual void ApplySteering(bool canSteer, Vector3 relativeVelocity)
    {
        // Player steering comes from Q (easing to full left) or the horizontal axis, reversed when
        // floating backward.
        if (isPlayer) {

			if (cFreezeMode != 0) steer = 0;
			else {
				if (Input.GetKey(KeyCode.Q))
					steer = Mathf.Lerp(steer, -1, Time.deltaTime * 5);
				else
					steer = Input.GetAxis("Horizontal");

				if (isFloating && relativeVelocity.z < 0) steer = -steer;
			}
		}

		// Self-righting torque follows the vertical tilt of nose and right side; it is 1.2 strong
		// with one to three wheels down and 0.24 otherwise, and jets scale it by 0.072 ×
		// jetSpeedRot.
		var steerAngleX = tf.forward.y;
		var steerAngleZ = -tf.right.y;
		var extraTorque = 1.2f;
	
        if (wheelsOnGround > 0 && wheelsOnGround < 4) {
        } else extraTorque *= 0.2f;

		if (type == "jet") extraTorque *= 0.072f * jetSpeedRot;
		rb.AddRelativeTorque(new Vector3(steerAngleX * rb.mass * pUprightSpringCoef * extraTorque, 0, steerAngleZ * rb.mass * pUprightSpringCoef * extraTorque));
		// steerDegrees is 3 / sin(90 - 30 × steer degrees): 3 straight ahead and about 3.46 at
		// full lock either way.
		var steerDegrees = 3f / ((Mathf.Sin((90 - steer * 30) * 0.01745329f))); //((90-steer*30)*.0174532924f )=radians of angle.
		// Turn rate is (forward speed + 1) / steerDegrees, clamped to handlingCoef plus 0.003 per
		// unit below top speed: handling 2, top speed 120 and speed 20 give 2.3, so full lock at
		// 20 forward (21 / 3.46 ≈ 6.1) clamps to 2.3, about 132 degrees per second.
		var travelMaxSpeed = handlingCoef + (topSpeed - rb.velocity.magnitude) * .003f;
		var dir = Mathf.Clamp((relativeVelocity.z + 1) / steerDegrees, -travelMaxSpeed, travelMaxSpeed);
		// Airborne vehicles turn in the steer direction regardless of travel, and non-tanks at 40
		// percent.
		if (wheelsOnGround == 0) dir = Mathf.Abs(dir);

		// Tanks turn at 100 × handlingCoef degrees per second, less 5 percent per wheel short of
		// seven: 4 wheels with handling 2 give 170.
		if (type == "tank") {
			dir = 100 * handlingCoef;
			dir *= 1 - (7 - wheelsOnGround) * 0.05f;
			tf.RotateAround(tf.position + tf.right * (steer), tf.up, (dir) * Time.deltaTime * steer);
		} else {
			if (wheelsOnGround == 0) dir *= 0.4f;
			// Other vehicles pivot about a point steerDegrees × steer to the side rather than
			// about their centre.
			tf.RotateAround(tf.position + tf.right * (steerDegrees * steer), tf.up, (dir * Mathf.Rad2Deg * Time.deltaTime * steer));
		}
	}

	/// <summary>
	/// Method takes two values, compares their signs, returns true if the signs match, and false if the do not.
	/// </summary>
	public virtual bool HaveTheSameSign(float first, float second)
    {
        // Mathf.Sign returns 1 for zero, so zero matches any non-negative value.
        return Mathf.Sign(first) == Mathf.Sign(second);
    }

	/// <summary>
	/// Adjust the simulated torque curve to have harsher gear changes. 
	/// </summary>
	public virtual float EvaluateNormPower(float normPower)
    {
        // Piecewise linear: 10 at 0 falling to 1 at 1, then falling 0.9 per unit, reaching 0.1 at
        // 2 and going negative above about 2.1.
        return normPower >= 1 ? 1.9f - normPower * 0.9f : 10 - normPower * 9;
    }

	/// <summary>
	/// Returns a number representing the current gear and how far the vehicle is towards the next gear,
	/// in the form [currentGear.gearState].
	/// </summary>
	public virtual float GetGearState()
    {
		// In gear 0 the result is forward speed divided by the first gear speed, so 15 with a
		// first gear of 30 gives 0.5; higher gears add 0.1 per gear to the scaled progress.
		var vNormalized = tf.InverseTransformDirection(rb.velocity);
		var gear = currentGear != 0 ? gearSpeeds[currentGear - 1] : 0;
		var gearState = (vNormalized.z - gear) / gearSpeeds[(int)(currentGear - gear)] * (1 - currentGear * 0.1f);

		gearState += currentGear * 0.1f;
		return gearState;
	}

	/// <summary>
	/// Starts the fre mode.
	/// </summary>
	public virtual void startFreezeMode()
    {
		// Tail lights on, turbo stopped with its power-down sound, inputs cleared; the large
		// counter acts as an on flag checked in Update, FixedUpdate, steering, handbrake and
		// addHealth.
		if (TailLightL != null) {
			TailLightL.enabled = true;
			TailLightR.enabled = true;
		}

		if (turboActive) {
			sndBoost.Stop();
			sndBoost.PlayOneShot(snd_ThrustPowerdown);

			if (pressingTurbo) {
				sndBoost.Stop();
				sndBoost.PlayOneShot(snd_ThrustPowerdown);
			}

			if (TurboDust != null)	showChildren(TurboDust, false);
			turboActive = false;
			superTurboActive = false;
		}

		pressingTurbo = false;
		throttle = 0;
		steer = 0;
		cFreezeMode = 999999;
	}

	/// <summary>
	/// Stops the fre mode.
	/// </summary>
	public virtual void stopFreezeMode()
    {
		// Clearing the counter restores input and lets addHealth apply changes again.
		cFreezeMode = 0;

		if (TailLightL != null) {
			TailLightL.enabled = false;
			TailLightR.enabled = false;
		}
	}

	/// <summary>
	/// method is invoked when the collider exits another collider. 
	/// </summary>
	public virtual void OnTriggerExit(Collider col)
	{
		if (isPlayer) {
			// Leaving the cutting zone makes getPathNum step point by point again.
			if (col.name == "AllowCutting")insideAllowCutting = false;
		}
	}

	/// <summary>
	/// Invoked whenever the car enters a trigger collider: reset zones, flags, bases, speed decals and the finish line.
	/// </summary>
	public virtual void OnTriggerEnter(Collider col)
	{
		if (isPlayer) {
			// During countdown free roam the player ignores every trigger.
			if (countdownFreeroamActive) return;

			// A reset cube destroys the player through wrongWay; the cutting zone lets getPathNum
			// jump to the nearest of the next 100 points.
			if (col.name == "ResetCube")wrongWay();
			else if (col.name == "AllowCutting")insideAllowCutting = true;

			if (!(isPickUp)) {
                // In arena mode an active player allowed to carry flags grabs the enemy flag on
                // touch, and touching the own base trigger captures a carried flag.
                if (Game.multiplayerMode == "arena" && isActive && canGrabFlag && col.name == "flag-" + enemyTeamName) grabFlag((Flag) col.gameObject.GetComponent(typeof(Flag)));
				if (col.name == "baseTrig-" + teamName) captureFlag(col.transform.root.gameObject);
			}
		}

		// Any vehicle touching this collider dies; the speed decal refills turbo and starts super
		// turbo.
		if (col.name == "Collider_Road_Bot") {
			print("HIT Collider_Road_Bot !!!");
			addHealth(-100);
		} else if (col.name == "Decal_Speed") {
			superTurboActive = true;
			turboJuice = 100;
		}

		if (col.gameObject.name == "FinishBox") {
			// With several laps a lap counts only after more than half of the path points were
			// passed; a single-lap race finishes after more than 80 percent, or at once with the
			// editor debug flag.
			if (g.totalLaps > 1) {
				if (pcPathsMetCurLap > Game.paths.points.length / 2) newLap();
				if (isPlayer) g.setLap(pCurLap);
			} else if (Application.isEditor && g.dbFinish || !(pcPathsMetCurLap <= Game.paths.points.length * .8f)) {
				turnOffEngine();

				if (isPlayer) {
					if (g.mode ==  "race") {
						print("finishLine! pcPathsMetCurLap=" + pcPathsMetCurLap);
						finishLine();
					}
				} else {
					// Bots report their rank once and then stop.
					if (isRaceBot && !enemyIsFinished)this.gameObject.SendMessage("rankWonBot", nameID);
					enemyIsFinished = true;
				}
			}
		} else if (col.name == "CubeLoop_enter") {
			// Loop entry and exit triggers mark whether the vehicle is inside a loop.
			insideLoop = true;
		} else if (col.name == "CubeLoop_exit") {
			insideLoop = false;
		}	
	}

	/// <summary>
	/// When Player's car grabs enemy flag.
	/// </summary>
	public virtual void grabFlag(Flag flag)
    {
		// Flags attach only in battle mode once off their base, always to Game's player, and only
		// while no flag is already held.
		if (g.mode != "battle" || flag.attachedToBase) {
			print("IGNORING grabFlag:  because it is still attached to base!");
			return;
		}

		if (!((bool) flagAttached)) {
			print("i have no flag attached, therefore i am grabbing " + enemyTeamName);
			flag.attachTo(g.player);
			flagAttached = flag;
			g.player.gameObject.SendMessage("flagGrab");
		}
	}

	/// <summary>
	/// When player's car arrives at his/her base captured flag
	/// </summary>
	public virtual void captureFlag(GameObject @base) //Enemy flag captured fully
    {
		// A flag held by the driver inside the car is claimed first; otherwise the car's own flag
		// attaches to the base root and the win is reported by the driver or by the car.
		if ((driver != null) && ((bool)driver.flagAttached)) {
			print(teamName + " i do have a flag attached to my Car, therefore i am claiming " + enemyTeamName);
			driver.flagAttached.attachTo(@base);
			driver.flagAttached = null;
			driver.gameObject.SendMessage("flagWon");
		} else if ((bool)flagAttached) {
			print(teamName + " i do have a flag attached, therefore i am claiming " + enemyTeamName);
			flagAttached.attachTo(@base);
			flagAttached = null;

			if (driver != null) driver.gameObject.SendMessage("flagWon");
			else this.gameObject.SendMessage("flagWon");
		}
	}

	/// <summary>
	/// Starts a new lap.
	/// </summary>
	public virtual void newLap()
    {
        // Resets path counters for the new lap; exceeding totalLaps finishes the player, or marks
        // a bot finished and reports its rank once.
        pCurLap ++;
		pcPathsMetCurLap = 0;
		pCurPathNum = 0;

		print (this.gameObject + ": newLap: "+ pCurLap);

		if (isPlayer) {
			if (pCurLap > g.totalLaps) finishLine();
		}
		else {
			if (pCurLap > g.totalLaps)
			    {
			        if (isRaceBot && !enemyIsFinished) {
						this.gameObject.SendMessage("rankWonBot", nameID);
					}
			            enemyIsFinished = true;
			    }
		}
	}

	/// <summary>
	/// Completes the race, forwards car to victory lap, does *NOT handle bot(s) enemy(s) NOTE:
	/// </summary>
	public virtual void finishLine()
    {
		print("finishLine()");
        // Freezes input, switches Game to finish mode through a coroutine, and resets the gun.
        cFreezeMode = 999999;
        StartCoroutine_Auto(g.setMode("finish"));
		SendMessage("resetGun");
	}

	/// <summary>
	/// Updates the position of the path.
	/// </summary>
	public virtual void updatePathPos()
    {
		if (Game.paths == null) return;
		var aPts = Game.paths.points;
		var pathNum = getPathNum();

		if (pCurPathNum != pathNum) {
            // On a point change the goal becomes five past the old point: with 100 points and old
            // point 97 it is 102, wrapped to 2 in multi-lap races or capped at 99 otherwise; only
            // forward changes count toward this lap's progress.
            pGoalPathNum = pCurPathNum + 5;

			if (pGoalPathNum >= aPts.length)
					if (g.totalLaps > 1) pGoalPathNum -= aPts.length;
					else pGoalPathNum = aPts.length - 1;

			if (pathNum > pCurPathNum) pcPathsMetCurLap++;
		}

		pCurPathNum = pathNum;
	}

	/// <summary>
	/// Informs the player of going the wrong way and destroys the car.
	/// </summary>
	public virtual void wrongWay()
    {
		if (isPlayer) {
			var msg = "WRONG WAY!";

			if (g.lastInformMsg != msg) StartCoroutine_Auto(g.inform(msg, 0.5f, Color.red));
		}

		addHealth(-100);
	}


	/// <summary>
	/// Goes to the closest next point.
	/// </summary>
	public virtual int getClosestNextPointNum(int numAhead)
    {
		var closestDist = 999999f;
		var closestPointNum = 0;

		// Scans from the current point over at most numAhead points and returns the nearest, or 0
		// if none is nearer than 999999.
		for (var i = pCurPathNum; i < Game.paths.points.length; i++) {
			var distToPt = Vector3.Distance(tf.position, ((Point) Game.paths.points[i]).position);

			if (!(distToPt >= closestDist)) {
				closestPointNum = i;
				closestDist = distToPt;
			}

			if ((--numAhead) <= 0) {
				break;
			}
		}

		return closestPointNum;
	}

	/// <summary>
	/// Gets the current path point number.
	/// </summary>
	public virtual int getPathNum()
    {
		{
			var postTargetNum = pCurPathNum;

			// At the last point a multi-lap race wraps to 0; otherwise the index stays.
			if (postTargetNum + 1 < Game.paths.points.length) {
				if (insideAllowCutting) {
					return getClosestNextPointNum(100);
				} else {
					var d1 = Vector3.Distance(tf.position, ((Point) Game.paths.points[postTargetNum]).position);
					var d2 = Vector3.Distance(tf.position, ((Point) Game.paths.points[postTargetNum + 1]).position);

					if (isPlayer) {
						// A player farther than Game.maxDistToTrack from both the current and next
						// points is treated as going the wrong way and destroyed.
						if (!(d1 <= Game.maxDistToTrack)) {
							if (!(d2 <= Game.maxDistToTrack)) {
								print("Too Far From Track!  Wrong Way!   distToCurPoint:" + d1 + "    isPlayer=" + isPlayer);
								wrongWay();
							}
						}
					}

					int d3;

					// Distance to the previous point is truncated to an integer, and is 999999 at
					// point 0, which effectively rules out stepping back there.
					if (postTargetNum >= 1) d3 = (int)Vector3.Distance(tf.position, ((Point)(Game.paths.points[postTargetNum-1])).position);
					else d3 = 999999;

					// Moves at most one point per call: forward if the next point is nearer than
					// the current, otherwise back if the previous one is nearer.
					if (!(d1 <= d2))postTargetNum ++;
					else if (!(d1 <= d3)) {
						postTargetNum --;
						if (postTargetNum < 0) postTargetNum = 0;
					}
				}
			} else {
				if (g.totalLaps > 1) {
					print("NEW LAP!");
					postTargetNum = 0;
				}
			}

			return postTargetNum;
		}
	}

	/// <summary>
	/// Puts stats into the Car.
	/// </summary>
	public virtual void assignLevel(int xp)
    {
		curXP = xp;
		// The level is derived from XP by Game.calcLevel.
		curLevel = Game.calcLevel(xp);
	}

	/// <summary>
	/// Applies network passed upgrade integers.
	/// </summary>
	public virtual void assignUpgrades(int[] upgrades)
    {
		if (uAssigned) print("WARNING: uAssigned!!!");
		else {
			uAssigned = true;
			// Entries are levels read at Game's k indices: speed adds level ×
			// g.speedUpgradeInfluence and rebuilds the gears, and gun damage and recharge store
			// the level as given.
			if (upgrades[Game.kSpeed] > 0) assignTopSpeed(topSpeed + upgrades[Game.kSpeed] * g.speedUpgradeInfluence);
			if (upgrades[Game.kGunDamage] > 0) damageUpgrade = upgrades[Game.kGunDamage];
			if (upgrades[Game.kGunRecharge] > 0) rechargeUpgrade = upgrades[Game.kGunRecharge];
			
			if (upgrades[Game.kShield] > 0) {
				// Shield lowers armorCoef by 0.035 per level with a floor of 0.5: level 5 gives
				// 0.825, and level 15 would give 0.475 and is set to 0.5.
				armorCoef -= 0.035f * upgrades[Game.kShield];
				if (!(armorCoef >= 0.5f)) {
					print("WARNING:  armorCoef<0.5  ABORT!!");
					armorCoef = 0.5f;
				}
			}
			
			// Shield recharge adds 0.5 regeneration per level, turbo adds 0.065 to the turbo
			// multiplier per level, and turbo recharge adds one unit per second per level.
			if (upgrades[Game.kShieldRecharge] > 0) healthRegenRate += (upgrades[Game.kShieldRecharge] * 0.5f);
			if (upgrades[Game.kTurbo] > 0) turboThrottleCoef += upgrades[Game.kTurbo] * 0.065f;
			if (upgrades[Game.kTurboRecharge] > 0) turboJuiceRechargeRate += upgrades[Game.kTurboRecharge];
		}
	}

	/// <summary>
	/// Shows the line from turret/gun to the location of generated firePos.
	/// </summary>
	public virtual void showFireAim(Vector3 _aimPos)
    {
		// Stores the time and sends the aim point, wrapped in an ArrayList, to any GunShowFireAim
		// receiver on this object.
		timeOfLastShowFire = Time.time;
		ArrayList aim = new ArrayList();
		aim.Add(_aimPos);
		this.SendMessage("GunShowFireAim", aim);
	}
  
	public virtual void Main()
	{
	}
}
