/*
 * Aims and fires a vehicle's mounted gun from mouse input. Start finds the parent's Car and NetCar
 * and an optional Turret/Shaft/GunTip/FirePoint chain, then reset and setType(0) set cursor state
 * and the fire cooldown. Each frame, Update checks player, camera, menu and freeze state, calls
 * updateAim, then reads mouse buttons and the C key to set the firing and panning flags. updateAim
 * turns the gun toward a point 10000 units along the camera ray and, once the cooldown ends, calls
 * shoot, which notifies NetCar in multiplayer and fires the current WeaponLauncher; showFire
 * replays a shot at a given aim point.
 */
using UnityEngine;

public class mgGun : Photon.MonoBehaviour 
{
	Game g;
	
	bool mouseAimEnabled = true;
	
	public WeaponLauncher [] weapons;
	[HideInInspector] int curWeaponNum;
	
	[HideInInspector] public Car car;
	[HideInInspector] public NetCar netCar;
	
	float speedRot = 5.0f; // vehicle aiming rotation speed
	/// <summary>
	/// Measured in cooldown units that updateAim drains at 60 per second, so 10 gives about 10/60 s
	/// between shots.
	/// </summary>
	float fireRate = 10.0f; // shooting frequency, lower if you want to shoot more often
	float aimPosLimitDownY = -10.0f;
	float enemyFireAheadCoef = 0.01f;
	float firePower;
	
	float cShootLock;
	
	bool isPlayer;
	
	Vector2 prevMouseLoc = new Vector2(0.0f, 0.0f);
	
	[HideInInspector] public Transform tf;
	float xmove;
	float ymove;
	
	bool isPanningEnabled = true;

	GameObject turret;
	GameObject shaft;
	GameObject gunTip;
	Transform firePoint;
	
	float gunTipZ;
	
	[HideInInspector] bool isFiring;
	[HideInInspector] bool isPanning;
	[HideInInspector] private Vector2 mousePos = new Vector2(0.0f, 0.0f);
	[HideInInspector] private Ray ray = new Ray();
    [HideInInspector] public Vector3 aimPos = new Vector3(0.0f, 0.0f, 0.0f);
	
	[HideInInspector] float damageUpgrade;
	
	// Use this for initialization
	void Start ()
	{
		tf = transform;
		
		// The gun must sit under an object carrying Car, since car.isPlayer is read below without
		// a null check.
		this.car = transform.parent.transform.GetComponent<Car>();
		
		this.netCar = transform.parent.transform.GetComponent<NetCar>();

			
		// The turret chain is optional; without it firePoint stays null.
		if(transform.parent.transform.FindChild("Turret") != null) 
		{
			turret = transform.parent.transform.FindChild("Turret").gameObject;
			shaft = turret.transform.FindChild("Shaft").gameObject;
			gunTip = shaft.transform.FindChild("GunTip").gameObject;
			firePoint = gunTip.transform.FindChild("FirePoint");
			gunTipZ = gunTip.transform.localPosition.z;
		}
		
		g = FindObjectOfType(typeof(Game)) as Game;
		
		if (car.isPlayer)
		{
			CarCam.viewModeCockpit = false; //set normal view mode
		}
		
		reset ();
		
		setType(0);
	}
	
	void applyRechargeUpgrade()
	{
		// The cooldown is the weapon's own FireRate cut by 0.3 per recharge upgrade, e.g. 10 -
		// 5*0.3 = 8.5, and never goes below 3.
		fireRate = weapons[curWeaponNum].GetComponent<WeaponLauncher>().FireRate - (car.rechargeUpgrade * 0.3f);				
		if (fireRate < 3)
		{
			print ("WARNING: fireRate<3 !!!  ABORT! ..." + fireRate);
			fireRate = 3;
		}
	}
	
	//SET CURRENT WEAPON TYPE
	void setType(int newTypeNum)
	{
		// newTypeNum must be a valid index into weapons, since shoot indexes the array with it.
		curWeaponNum = newTypeNum;
		applyRechargeUpgrade();
	}
	
	//RESET EVERYTHING
	public void reset()
	{
		isFiring= false;
		
		if (car != null && car.isPlayer)
		{
			isPanning = false;
			CarCam.viewModeAimed = false;
		
			// Without a game or player, the cursor is shown and its lock state is left as it was.
			if (g == null || g.player == null)
			{
				Screen.showCursor = true;
				return;
			}
			if (car.type == "infantry") Screen.lockCursor = true;
			else Screen.lockCursor = false;
			Screen.showCursor = true;
		}
	}
	
	void setPanning(bool _bool)
	{
		if (g.player.isInCar)
		{
			// Jets switch to the cockpit camera instead of locking the cursor.
			if (car.type == "jet") CarCam.viewModeCockpit = _bool; //in jets, looking turns to cockpit cam.
			else
			{
				Screen.lockCursor = _bool;
				Screen.showCursor = false;
				// Both values are set to the screen centre so that the first panned frame in
				// updateAim starts from a zero offset.
				mousePos = new Vector2(Screen.width/2, Screen.height/2);
				prevMouseLoc = mousePos;
			}
		}
		CarCam.viewModeAimed = _bool;
		isPanning = _bool;		
		
		car.showChildren(car.cockpit, _bool); //show/hide car interior
	}
	
	void Update()
	{				
		if (!car.isPlayer) return;
		if (!g.player) return;
		if (!g.cam) return;
		if (Game.optionsMenuVisible) return;
		
		if (g.player.cFreezeMode > 0) return;
		
		// Aim is updated before the infantry check below, but updateAim returns at once for
		// infantry anyway.
		updateAim();
		
		if (car.type == "infantry" && g.player.isInCar)
		{
			return;
		}
		
		if (mouseAimEnabled)
		{
			//Mouse buttons / shoot control.
			if (Input.GetMouseButtonDown(0))
			{
				isFiring = true;
				if (car.type == "infantry") Screen.lockCursor = true;			
			}
			else if (Input.GetMouseButtonUp(0)) isFiring = false;

			if (isPanningEnabled) 
			{
				// The right button pans while held; C toggles panning instead.
				if (Input.GetMouseButtonDown(1)) setPanning(true);
				else if (Input.GetMouseButtonUp(1)) setPanning(false);
				
				//alternative controls:
				if (Input.GetKeyDown(KeyCode.C)) setPanning(!isPanning);
			}			
		}
	}	
	
	void OnGUI()
	{
		if (g.player != null && !g.player.isInCar) return;
		if (car.type == "infantry") return;
		if (!car.isPlayer || !g.targetAim || Game.showMenu || g.mode == "finish") return;
		if (car.cFreezeMode > 0) return;
		
		// The 64x64 label is centred on the cursor, with y flipped because GUI y runs down while
		// mouse y runs up.
		Rect guiTargetRect = new Rect(Input.mousePosition.x -29, Screen.height - Input.mousePosition.y -32, 64, 64);
		GUI.Label (guiTargetRect, g.targetAim);
	}
	
	void updateAim()
	{
		if (!car.isPlayer) return;
		if (car == null || g == null || this.netCar == null) return;
		if (car.type == "infantry") return;
		if (!car.isActive) return;
		// Aiming runs only in race, battle or flagCaptured mode, or during the freeroam countdown.
		if ((g.mode != "race")&&(g.mode != "battle")&&(g.mode != "flagCaptured")&&(!car.countdownFreeroamActive)) return;
		
		Quaternion rot = Quaternion.identity;
		
		ray = new Ray(tf.position, tf.forward );
		RaycastHit hit;
		hit = new RaycastHit();		
		
		int layerMask1 = 1 << LayerMask.NameToLayer("Player");
		int layerMask2 = 1 << LayerMask.NameToLayer("Ignore Raycast");
		int layerMask3 = 1 << LayerMask.NameToLayer("Projectile");
		int layerMask4 = 1 << LayerMask.NameToLayer("TrackWall");
		int finalLayerMask = layerMask1 | layerMask2 | layerMask3 | layerMask4;
		// Inverting the mask makes the shot raycast hit every layer except Player, Ignore Raycast,
		// Projectile and TrackWall.
		finalLayerMask = ~finalLayerMask;	
		
		if(Game.optionsMenuVisible) return;
		
		if (mouseAimEnabled) 
		{
			if (isPanning && car.type == "car")
			{
				//used for CarCam.viewModeAimed
				mousePos = mousePos - prevMouseLoc;
				// Stores this frame's axis delta, which is subtracted from mousePos on the next
				// frame.
				prevMouseLoc = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
				float mouseLookCoef = 4.0f;
				// Each unit of offset turns the gun 4 degrees, e.g. a y offset of 2 gives 8
				// degrees of pitch.
				rot = Quaternion.Euler(mousePos.y * mouseLookCoef, -mousePos.x * mouseLookCoef, 0);
				transform.localRotation = Quaternion.Slerp(transform.localRotation, rot, speedRot * 3.0f * Time.deltaTime);			
				
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				aimPos = ray.GetPoint(10000.0f); //shoot at that distance
				rot = Quaternion.LookRotation((aimPos-transform.position), tf.parent.up);
			}
			else
			{
				//Mouse AND aim position as vectors and variables ready.
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				aimPos = ray.GetPoint(10000.0f); //shoot at that distance
			}
		} 
		else
		{
			// Without mouse aim, the ray is the gun's own forward ray built above.
			aimPos = ray.GetPoint(10000.0f); //shoot at that distance		
		}
		
		//Vertical and horizontal aiming rotation.
		if (!isPanning || car.type == "jet") 
		{
			rot = Quaternion.LookRotation((aimPos-tf.position), tf.parent.up);
			// Keeps the parent's roll so the gun does not tilt against the vehicle.
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, tf.parent.rotation.eulerAngles.z);
		}
		
		// Each frame closes a share speedRot*deltaTime of the remaining angle, e.g. 5*0.02 = 0.1
		// at 50 fps.
		transform.rotation = Quaternion.Slerp(tf.rotation,rot,speedRot * Time.deltaTime);
		
		if (cShootLock > 0.0f) cShootLock -= 60 * Time.deltaTime;
		if (isFiring && cShootLock <= 0)
		{
			if (car.isPlayer)
			{
				// Uses the real hit point when the ray hits something; otherwise the 10000-unit
				// point stays.
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, finalLayerMask)) 
					aimPos = hit.point;
			}
			
			Vector3 startPos;
			if (firePoint) startPos = firePoint.position;
			else startPos = transform.position + ray.direction * 2.0f;
			
			shoot();

			cShootLock = fireRate;					
		}
		
		//ALWAYS DO THIS! used for racerNet aim interpolation:
		car.aimPos = aimPos;
	}
	
	/// <summary>
	/// Fires at a given point without checking the cooldown; it is blocked only when the car is
	/// inactive.
	/// </summary>
	public void shootAim(Vector3 _aimPos)
	{
		if (!car.isActive) return;
		aimPos = _aimPos;
		shoot();
	}
	
	public void shoot() //called locally first, then send to everyone
	{
		// A non-empty multiplayerMode means a networked game, so the shot is also sent through
		// NetCar.
		if (Game.multiplayerMode.Length > 0)
		{
			netCar.showFireAim(aimPos);			
			g.player.timeOfLastActivity = Time.time; //AFK timer
		}
		weapons[curWeaponNum].Shoot(this, aimPos);
	}	
	
	/// <summary>
	/// Fires locally without sending anything over the network, and copies the aim point onto the
	/// car.
	/// </summary>
	public void showFire(Vector3 _aimPos) //called after shoot
	{
		aimPos = _aimPos;
		
		if (car != null) car.aimPos = aimPos;
		weapons[curWeaponNum].Shoot(this, aimPos);
	}
	
}
