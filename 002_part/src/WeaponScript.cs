/*
 * Drives a first-person weapon of one of four kinds (machine gun, grenade launcher, shotgun,
 * knife), chosen by GunType, on a player rig whose root holds a Car. Awake and Start cache
 * components from the rig and run the setup routine for the chosen kind. Each Update first sets
 * the CarCam.coolCam zoom, then stops while the player is inactive, in a menu, frozen or in a car.
 * Otherwise it moves the weapon pose and camera, runs the kind's fire handling and reads input
 * last. The flags aimed, fire, isReload, canAim and canFire, and the timers nextFireTime and
 * lastShot, are shared by all kinds.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Every shot and reload sound goes through the single AudioSource on this object, so each new clip
/// replaces the one still playing.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class WeaponScript : MonoBehaviour {
	
	[HideInInspector]
	public bool aimed = false;
	/// <summary>
	/// Set from the left mouse button in InputUpdate and read by the per-kind update routines.
	/// Those run earlier in Update, so they act on the previous frame's value.
	/// </summary>
	[HideInInspector]
	public bool fire = false;
	[HideInInspector]
	public bool canAim = false;
	[HideInInspector]
	public bool isReload = false;
	[HideInInspector]
	public bool noBullets = false;
	[HideInInspector]
	public bool Recoil = false;
	[HideInInspector]
	public bool canFire = false;
	/// <summary>
	/// When true, a shot happens only on the frame the button goes down. When false, holding the
	/// button sets fire instead.
	/// </summary>
	[HideInInspector]
	public bool singleFire = false;


	FPScontroller motor;
	Car player;
	mgGun _mgGun;
	WeaponLauncher weaponLauncher;
	CharacterController controller;
	FPSMouseLook mouseLook;
	CameraBob walkSway;
	float defaultBobbingAmount;
	GameObject managerObject;

	public String weaponName = String.Empty;
	public gunType GunType;
	public bool FlashLight = false;

	[Serializable]
	public class AimVariables {
		public Vector3 aimPosition = Vector3.zero;
		public float aimBobbingAmount;
		public float smoothTime = 5f;
		public int toFov = 45;
		public bool playAnimation = false;
	}
	public AimVariables Aim;
	float defaultFov;
	Vector3 defaultPosition;
	float currentFov;
	Vector3 currentPosition;

	public enum gunType{ MACHINE_GUN, GRENADE_LAUNCHER, SHOTGUN, KNIFE };

	public Transform firePoint;
	//Shot gun
	[Serializable]
	public class shotGun{
		public Transform bullet;
		public int fractions = 5;
		public float errorAngle = 3f;
		public float fireRate = 1f;
		public float reloadTime = 2f;
		public int bulletsLeft;
		public int bulletsPerClip = 40;
		public int clips = 15;
		
		public AudioClip fireSound;
		public AudioClip reloadSound;
		
		public ParticleEmitter smoke;
	}
	public shotGun ShotGun;
	//GrenadeLauncher
	[Serializable]
	public class GrenadeLauncher{
		public Rigidbody projectile;
		public int initialSpeed = 20;
		public float shotDelay = 0f;
		public float waitBeforeReload = 0.5f;
		public float reloadTime = 0.5f;
		public int ammoCount = 20;
		
		public AudioClip fireSound;
		public AudioClip reloadSound;
	}
	public GrenadeLauncher grenadeLauncher;
	//MachineGun	
	[Serializable]
	public class MachineGun{
		public Transform bullet;
		public float fireRate = 0.05f;
		public int bulletsLeft;
		public int bulletsPerClip = 40;
		public int clips = 15;
		public float reloadTime = 1f;
		public float AimErrorAngle = 0f;
		public float NoAimErrorAngle = 3f;
		
		public GameObject muzzleFlash;
		
		public AudioClip fireSound;
		public AudioClip reloadSound;
		
		public Light pointLight;
	}
	public MachineGun machineGun;
	
	[HideInInspector]
	public float errorAngle = 0f;
	float nextFireTime = 0f;

	//Knife
	[Serializable]
	public class Knife{
		public Transform bullet;
		public float fireRate = 0.5f;
		public float delayTime;
		
		public AudioClip fireSound;
	}
	public Knife knife;
	
	//RotationRealism
	[Serializable]
	public class RotationReal{
		public int RotationAmplitude = 2;
		public int smooth = 7;
	}
	public RotationReal RotRealism;
	
	float currentAnglex;
	float currentAngley;
	
	//Smooth Movement
	[Serializable]
	public class SmoothMov{
		public float maxAmount = 0.5f;
		public int Smooth = 3;
	}
	public SmoothMov SmoothMovement;
	
	Vector3 DefaultPos;
	
	//cameraRecoil
	[Serializable]
	public class cameraRecoil{
		public int smooth = 3;
		public float recoilPower = 0.5f;
		public float shakeAmount = 6.0f;
	}
	public cameraRecoil CameraRecoil;
	
	Quaternion camDefaultRotation;
	Quaternion camPos;
	
	WeaponAnimation weaponAnimation;
	SniperAnimation sniperAnimation;

	Transform mainCameraT;
	Transform tf;
	Game g;

	void Awake()
	{
		g = GameObject.FindObjectOfType<Game>();
		
		tf = transform;
		player = transform.root.GetComponent<Car>();
		motor = player.gameObject.GetComponent<FPScontroller>();
		
		controller = player.gameObject.GetComponent<CharacterController>();
		
		// Only the look component on the MouseY axis is kept, because it takes the recoil kick. If
		// several match, the last one found wins.
		FPSMouseLook[] mouseLooks = transform.root.GetComponentsInChildren<FPSMouseLook>();
		foreach (FPSMouseLook m in mouseLooks) {
			if(m.axes == FPSMouseLook.RotationAxes.MouseY)
				mouseLook = m;
		}
		
		// At most one animation driver is set. WeaponAnimation is preferred, and SniperAnimation
		// is used only when the former is missing.
		if(gameObject.GetComponentInChildren<WeaponAnimation>() != null)
			weaponAnimation = gameObject.GetComponentInChildren<WeaponAnimation>();
		else if(gameObject.GetComponentInChildren<SniperAnimation>() != null)
			sniperAnimation = gameObject.GetComponentInChildren<SniperAnimation>();
	}
	
	
	void Start ()
	{
		_mgGun = player.transform.FindChild("gun").GetComponent<mgGun>();
		weaponLauncher = transform.FindChild("WeaponLauncher").GetComponent<WeaponLauncher>();
		walkSway = transform.root.GetComponentInChildren<CameraBob>();

		defaultBobbingAmount = walkSway.bobbingAmount;

		camDefaultRotation = g.cam.tf.localRotation;
		
		// Taken before any aiming, so Aiming can lerp back to these rest values when not aimed.
		defaultFov = Camera.main.fieldOfView;
		defaultPosition = transform.localPosition;
		
		//Machine Gun
		if(GunType == gunType.MACHINE_GUN)
			machineGunAwake();
		//Grenade Launcher
		if(GunType == gunType.GRENADE_LAUNCHER)
			grenadeLauncherAwake();
		//ShotGun
		if(GunType == gunType.SHOTGUN)
			shotGunAwake();
		//Knife
		if(GunType == gunType.KNIFE)
			knifeAwake();

		// Both Aiming's name raycast and GetCenterOfScreen use this as the ray origin.
		mainCameraT = CarCam.coolCam.transform;
	}
	
	float showEnemyNameOnSightSecs = 6f;
	void Update ()
	{
		// Runs before the early returns below, so the zoom also follows aimed while the player is
		// inactive, in a menu, frozen or in a car.
		if(aimed && CarCam.coolCam.fieldOfView != 25)
		{
			CarCam.coolCam.fieldOfView = 25;
		}
		else if(!aimed && CarCam.coolCam.fieldOfView != 60)
		{
			CarCam.coolCam.fieldOfView = 60;
		}

		
		if(!player.isActive)
		{
			return;
		}

		if(Game.optionsMenuVisible)
		{
			return;
		}
		
		if(g.player.cFreezeMode > 0)
		{
			return;
		}

		// Leaving aim here keeps the weapon from staying zoomed when the player gets out of the
		// car.
		if(g.player.isInCar)
		{
			aimed = false;
			return;
		}

		Aiming();
		RotationRealism();
		SmoothMove();
		
		if(Recoil)
			cameraRecoilDo();
		
		//Machine Gun
		if(GunType == gunType.MACHINE_GUN)
			machineGunFixedUpdate();
		//Grenade Launcher
		if(GunType == gunType.GRENADE_LAUNCHER)
			grenadeLauncherFixedUpdate();
		//Shotgun
		if(GunType == gunType.SHOTGUN)
			shotGunFixedUpdate();
		
		// Input is read after the fire handling, so a held button reaches the automatic fire code
		// one frame later.
		InputUpdate();
	} 
	
	void InputUpdate()
	{
		if(!g.player.isActive)
			return;
		
		if(Game.optionsMenuVisible)
		{
			return;
		}
		
		if(g.player.cFreezeMode > 0)
		{
			return;
		}

		if(Input.GetMouseButtonDown(1) && canAim)
			aimed = !aimed;
		
		if(Input.GetMouseButton(0) && canFire && !singleFire)
			fire = true;
		else
			fire = false;
		
		if(GunType == gunType.MACHINE_GUN)
		{
			// For a machine gun, every frame without a qualifying press lets the motor run again.
			if(Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				machineGunFire();
			else
				machineGunStopFire();
		}
		
		if(GunType == gunType.GRENADE_LAUNCHER)
			if(Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				grenadeLauncherFIre();
		
		if(GunType == gunType.SHOTGUN)
			if(Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				shotGunFire();
		if(GunType == gunType.KNIFE)
			if(Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				StartCoroutine(knifeOneShot());

		// Each gun reloads only from its own reserve.
		if(Input.GetKeyDown(KeyCode.R) && !isReload)
		{
			// The reload starts only if there is reserve ammo and the clip is not already full.
			// For example, with bulletsLeft 40 of 40, R does nothing.
			if(GunType == gunType.MACHINE_GUN && machineGun.clips > 0 && machineGun.bulletsLeft != machineGun.bulletsPerClip)
			{
				StartCoroutine(machineGunReload());
			}
			if(GunType == gunType.SHOTGUN && ShotGun.clips > 0 && ShotGun.bulletsLeft != ShotGun.bulletsPerClip)
			{
				StartCoroutine(shotGunReload());
			}
		}
	}
	
	//Machine Gun
	void machineGunAwake()
	{
		// The gun starts with a full clip, and the reserve is left as set in the inspector.
		machineGun.bulletsLeft = machineGun.bulletsPerClip;
		if(machineGun.muzzleFlash)
			machineGun.muzzleFlash.SetActive(false);
		
		canAim = true;
		canFire = true;
	}
	
	void machineGunFixedUpdate()
	{
		if(fire && !isReload)
		{
			machineGunFire();
		}
		else
		{
			machineGunStopFire();
			if(machineGun.muzzleFlash)
				machineGun.muzzleFlash.SetActive(false);
		}
		
		// This keeps aiming locked for the whole reload, even if something else sets canAim during
		// it.
		if(isReload)
			canAim = false;
	}
	
	void machineGunFire()
	{
		// An empty clip gives no shot, even when reserve rounds remain.
		if(_mgGun.car.isActive && machineGun.bulletsLeft != 0)
		{
			// If firing has lapsed for more than one interval, the schedule restarts at the
			// previous frame's time, so at most one frame of shots is caught up. For example, with
			// fireRate 0.05 and a 0.1 s frame, shots fall at t-0.1 and t-0.05, so two shots fire
			// this frame.
			if(Time.time - machineGun.fireRate > nextFireTime)
				nextFireTime = Time.time - Time.deltaTime;
			
			// Each shot uses a round (machineGunShot), so the loop also ends with the clip.
			while( nextFireTime < Time.time && machineGun.bulletsLeft != 0) {
				StartCoroutine(machineGunShot());
				// Adding the interval rather than resetting to now keeps the average rate at one
				// shot per fireRate at any frame rate.
				nextFireTime += machineGun.fireRate;
			}
		}
	}
	
	void machineGunStopFire()
	{
		motor.canRun = true;
	}
	float lastShot = -10.0F;
	IEnumerator machineGunShot()
	{
		Vector3 aimPos;
		// The local player aims at what the screen centre ray hits. Other cars use the aim
		// position given by netCar.
		if(_mgGun.car.isPlayer)
		{
			aimPos = GetCenterOfScreen();
			_mgGun.aimPos = aimPos;
			_mgGun.car.aimPos = aimPos;
		}
		else
		{
			aimPos = _mgGun.netCar.correctAimPos;
		}
		_mgGun.shootAim(aimPos);
		machineGun.bulletsLeft--;
		
		lastShot = Time.time;
		audio.clip = machineGun.fireSound;
		audio.Play();
		
		StartCoroutine(machineGunMuzzleFlash());
		
		// While aimed, the fire animation plays only if Aim.playAnimation allows it. While not
		// aimed, it always plays.
		if(aimed)
		{
			if(Aim.playAnimation)
			{
				if(weaponAnimation)
					weaponAnimation.Fire();
				if(sniperAnimation)
					sniperAnimation.Fire();
			}
		}
		else
		{
			if(weaponAnimation)
				weaponAnimation.Fire();
			if(sniperAnimation)
				sniperAnimation.Fire();
		}
		
		if(Recoil)
		{
			if(mouseLook)
				mouseLook.Recoil(CameraRecoil.recoilPower);
			StartCoroutine(machineGunCameraRecoil());
		}
		
		// An empty clip starts a reload by itself one second later, unless a reload has begun in
		// the meantime.
		if(machineGun.clips > 0 && machineGun.bulletsLeft == 0)
		{
			noBullets = true;
			
			yield return new WaitForSeconds(1);
			
			if(!isReload)
				StartCoroutine(machineGunReload());
		}
	}
	
	IEnumerator machineGunMuzzleFlash()
	{
		if(machineGun.muzzleFlash)
		{
			// A random roll around the local left axis, so consecutive flashes do not look the
			// same.
			machineGun.muzzleFlash.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0,359), Vector3.left);
			machineGun.muzzleFlash.SetActive(true);
		}
		if(machineGun.pointLight)
		{
			machineGun.pointLight.enabled = true;
		}
		yield return new WaitForSeconds(0.04f);
		if(machineGun.muzzleFlash)
		{
			machineGun.muzzleFlash.SetActive(false);
		}
		if(machineGun.pointLight)
		{
			machineGun.pointLight.enabled = false;
		}
	}
	
	IEnumerator machineGunReload()
	{
		isReload = true;
		aimed = false;
		canAim = false;
		
		if(weaponAnimation)
			weaponAnimation.Reloading(machineGun.reloadTime);
		
		if(sniperAnimation)
			sniperAnimation.Reloading(machineGun.reloadTime);
		
		audio.clip = machineGun.reloadSound;
		audio.Play();
		
		yield return new WaitForSeconds(machineGun.reloadTime);
		
		
		// clips counts reserve rounds, not magazines. Only the rounds missing from the clip move
		// over. For example, with bulletsPerClip 40, bulletsLeft 10 and clips 100, clips becomes
		// 70 and bulletsLeft 40. With clips 15, bulletsLeft becomes 25 and clips 0.
		if(machineGun.clips > 0)
		{
			int difference = machineGun.bulletsPerClip - machineGun.bulletsLeft;
			
			if(machineGun.clips > difference)
			{
				machineGun.clips = machineGun.clips-difference;
				machineGun.bulletsLeft = machineGun.bulletsLeft + difference;
			}
			else
			{
				machineGun.bulletsLeft = machineGun.bulletsLeft + machineGun.clips;
				machineGun.clips = 0;
			}
			
			noBullets = false;
			
			// The reload flags are cleared only inside this branch, after a reserve check made at
			// the end of the wait.
			isReload = false;
			canAim = true;
			
			motor.canRun = true;
		}
	}
	
	IEnumerator machineGunCameraRecoil()
	{
		// Sets a target rotation with pitch between 0 and -shakeAmount and yaw within
		// ±shakeAmount, held for 0.05 s. cameraRecoilDo slerps the camera toward camPos each frame
		// while Recoil is on.
		camPos = Quaternion.Euler(UnityEngine.Random.Range(0, -CameraRecoil.shakeAmount) , UnityEngine.Random.Range(-CameraRecoil.shakeAmount, CameraRecoil.shakeAmount),0);
		
		yield return new WaitForSeconds(0.05f);
		
		camPos = camDefaultRotation;
	}
	
	
	//GrenadeLauncher
	void grenadeLauncherAwake()
	{
		canAim = true;
		canFire = true;
	}
	
	void grenadeLauncherFixedUpdate()
	{
		if(fire && !isReload)
			grenadeLauncherFIre();
		else
			motor.canRun = true;
	}
	
	void grenadeLauncherFIre()
	{
		// Uses reloadTime as the interval between launches. The same catch-up timing is used as
		// for the machine gun.
		if(grenadeLauncher.ammoCount == 0 || !canFire)
			return;
		
		if(Time.time - grenadeLauncher.reloadTime > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
		
		while( nextFireTime < Time.time && grenadeLauncher.ammoCount > 0) {
			StartCoroutine(grenadeLauncherOneShot());
			nextFireTime += grenadeLauncher.reloadTime;
		}
	}
	
	IEnumerator grenadeLauncherOneShot()
	{
		// With a delay, the animation, recoil and reload start right away and the projectile
		// follows after shotDelay. Without a delay, they all follow the launch further down.
		if(grenadeLauncher.shotDelay > 0)
		{
			if(aimed)
			{
				if(Aim.playAnimation)
					if(weaponAnimation)
						weaponAnimation.Fire();
			}
			else
			{
				if(weaponAnimation)
					weaponAnimation.Fire();
			}
			
			if(Recoil)
			{
				if(mouseLook)
					mouseLook.Recoil(CameraRecoil.recoilPower);
				StartCoroutine(grenadeLauncherCameraRecoil());
			}
			
			StartCoroutine(grenadeLauncherReload());
			
			yield return new WaitForSeconds(grenadeLauncher.shotDelay);
		}
		
		Rigidbody instantiatedProjectile = Instantiate(grenadeLauncher.projectile, firePoint.position, firePoint.rotation) as Rigidbody;
		instantiatedProjectile.GetComponent<Projectile>().isRemote = false;
		// The launch speed is set along the weapon's own forward axis. For example, initialSpeed
		// 20 gives 20 units per second.
		instantiatedProjectile.velocity = transform.TransformDirection(new Vector3(0, 0, grenadeLauncher.initialSpeed));
		
		// Every collider under this rig's root is ignored by the new projectile, so it cannot hit
		// its own shooter.
		foreach(Collider c in transform.root.GetComponentsInChildren<Collider>())
			Physics.IgnoreCollision(instantiatedProjectile.collider, c);

		lastShot = Time.time;

		grenadeLauncher.ammoCount --;
		
		audio.clip = grenadeLauncher.fireSound;
		audio.Play();
		
		if(grenadeLauncher.shotDelay == 0)
		{
			if(aimed)
			{
				if(Aim.playAnimation)
					if(weaponAnimation)
						weaponAnimation.Fire();
			}
			else
			{
				if(weaponAnimation)
					weaponAnimation.Fire();
			}
			
			if(Recoil)
			{
				if(mouseLook)
					mouseLook.Recoil(CameraRecoil.recoilPower);
				StartCoroutine(grenadeLauncherCameraRecoil());
			}
			
			// With no shot delay, the cooldown starts only while ammo remains.
			if(grenadeLauncher.ammoCount > 0)
				StartCoroutine(grenadeLauncherReload());
		}
	}
	
	/// <summary>
	/// Changes no ammo count. It only holds isReload for waitBeforeReload plus reloadTime, which is
	/// 1 s with the defaults, and that blocks further launches.
	/// </summary>
	IEnumerator grenadeLauncherReload()
	{
		isReload = true;
		
		yield return new WaitForSeconds(grenadeLauncher.waitBeforeReload);
		
		aimed = false;
		
		if(weaponAnimation)
			weaponAnimation.Reloading(grenadeLauncher.reloadTime);
		
		audio.clip = grenadeLauncher.reloadSound;
		audio.Play();
		
		yield return new WaitForSeconds(grenadeLauncher.reloadTime);
		
		isReload = false;
	}
	
	IEnumerator grenadeLauncherCameraRecoil()
	{
		// Stronger than the machine gun kick. With shakeAmount 6, pitch falls between -9 and -6
		// degrees and yaw between 2 and 3, held for 0.1 s.
		camPos = Quaternion.Euler(UnityEngine.Random.Range(-CameraRecoil.shakeAmount * 1.5f, -CameraRecoil.shakeAmount) , UnityEngine.Random.Range(CameraRecoil.shakeAmount /3, CameraRecoil.shakeAmount/2), 0);
		
		yield return new WaitForSeconds(0.1f);
		
		camPos = camDefaultRotation;
	}
	
	//Shot Gun
	void shotGunAwake()
	{
		// The shotgun starts with a full clip and smoke off. The reserve is left as set in the
		// inspector.
		ShotGun.bulletsLeft = ShotGun.bulletsPerClip;
		if(ShotGun.smoke)
		{
			ShotGun.smoke.emit = false;
		}
		canAim = true;
		canFire = true;
	}
	
	void shotGunFixedUpdate()
	{
		if(fire && !isReload)
		{
			shotGunFire();
		}
		else
		{
			shotGunStopFire();
		}
		
		// shotGunReload does not clear canAim, so aiming stays locked here each frame while
		// isReload is set.
		if(isReload)
			canAim = false;
	}
	
	void shotGunFire()
	{
		// Returns early on an empty clip, so no shot is scheduled.
		if(ShotGun.bulletsLeft == 0 )
			return;
		
		if(Time.time - ShotGun.fireRate > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
		
		while( nextFireTime < Time.time && ShotGun.bulletsLeft != 0) {
			StartCoroutine(shotGunOneShot());
			nextFireTime += ShotGun.fireRate;
		}
	}
	
	void shotGunStopFire()
	{
		motor.canRun = true;
	}
	
	IEnumerator shotGunOneShot()
	{
		// Points the fire point at the screen centre hit. The rotation saved next is restored
		// after the pellets.
		firePoint.LookAt(GetCenterOfScreen());
		
		Quaternion oldRotation = firePoint.rotation;
		if(!aimed)
		{
		
			// Each pellet gets a random tilt of up to errorAngle degrees per axis. The tilt is
			// applied to the weapon's rotation, not to the fire point's rotation from LookAt. Both
			// branches spread the same way.
			for(int i=0; i < ShotGun.fractions; i++)
			{
				firePoint.rotation = Quaternion.Euler(UnityEngine.Random.insideUnitSphere * ShotGun.errorAngle) * transform.rotation;
				Transform instantiatedBullet = Instantiate(ShotGun.bullet, firePoint.position, firePoint.rotation) as Transform;
				if(instantiatedBullet)
				{
					instantiatedBullet.GetComponent<Bullet>().doDamage = true;
				}
			}
		}
		else
		{
			for(int i=0; i < ShotGun.fractions; i++)
			{
				firePoint.rotation = Quaternion.Euler(UnityEngine.Random.insideUnitSphere * ShotGun.errorAngle) * transform.rotation;
				Transform instantiatedBullet = Instantiate(ShotGun.bullet, firePoint.position, firePoint.rotation) as Transform;
				if(instantiatedBullet)
				{
					instantiatedBullet.GetComponent<Bullet>().doDamage = true;
				}
			}
		}
		
		firePoint.rotation = oldRotation;
		
		lastShot = Time.time;
		audio.clip = ShotGun.fireSound;
		audio.Play();
		
		// A whole volley of fractions pellets uses one round.
		ShotGun.bulletsLeft --;
		
		if(aimed)
		{
			if(Aim.playAnimation)
				if(weaponAnimation)
					weaponAnimation.Fire();
		}
		else
		{
			if(weaponAnimation)
				weaponAnimation.Fire();
		}
		
		StartCoroutine(shotGunSmokeEffect());
		
		if(Recoil)
		{
			StartCoroutine(shotGunCameraRecoil());
			if(mouseLook)
				mouseLook.Recoil(CameraRecoil.recoilPower);
		}
		
		// An empty clip starts a reload by itself one second later, unless a reload has already
		// begun.
		if(ShotGun.clips > 0 && ShotGun.bulletsLeft == 0)
		{
			noBullets = true;
			
			yield return new WaitForSeconds(1);
			
			if(!isReload)
				StartCoroutine(shotGunReload());
		}
	}
	
	IEnumerator shotGunReload()
	{
		isReload = true;
		aimed = false;
		
		//Reload
		if(weaponAnimation)
			weaponAnimation.Reloading(ShotGun.reloadTime);
		
		audio.clip = ShotGun.reloadSound;
		audio.Play();
		
		yield return new WaitForSeconds(ShotGun.reloadTime);
		
		// Uses the same reserve pool arithmetic as the machine gun reload. For example, with
		// bulletsPerClip 40, bulletsLeft 0 and clips 15, bulletsLeft becomes 15 and clips 0.
		if(ShotGun.clips > 0)
		{
			int difference = ShotGun.bulletsPerClip - ShotGun.bulletsLeft;
			
			if(ShotGun.clips > difference)
			{
				ShotGun.clips = ShotGun.clips-difference;
				ShotGun.bulletsLeft = ShotGun.bulletsLeft + difference;
			}
			else
			{
				ShotGun.bulletsLeft = ShotGun.bulletsLeft + ShotGun.clips;
				ShotGun.clips = 0;
			}
			
			noBullets = false;
			
			isReload = false;
			canAim = true;
			
			motor.canRun = true;
		}
	}
	
	IEnumerator shotGunSmokeEffect()
	{
		// Does nothing when no emitter is assigned.
		if(!ShotGun.smoke)
			yield break;
		
		ShotGun.smoke.emit = true;
		
		yield return new WaitForSeconds(0.3f);
		
		ShotGun.smoke.emit = false;
	}
	
	IEnumerator shotGunCameraRecoil()
	{
		camPos = Quaternion.Euler(UnityEngine.Random.Range(-CameraRecoil.shakeAmount * 1.5f, -CameraRecoil.shakeAmount) , UnityEngine.Random.Range(CameraRecoil.shakeAmount/3, CameraRecoil.shakeAmount/2), 0);
		yield return new WaitForSeconds(0.1f);
		
		camPos = camDefaultRotation;
	}
	
	//Knife
	void knifeAwake()
	{
		// The knife can never aim, which keeps aimed false for it.
		canAim = false;
		canFire = true;
	}
	
	IEnumerator knifeOneShot()
	{
		// Enforces the cooldown with lastShot, a field that the gun kinds also update. The
		// timestamp is set only after delayTime has passed.
		if(Time.time > (knife.fireRate + lastShot))
		{
			firePoint.LookAt(GetCenterOfScreen());
			
			audio.clip = knife.fireSound;
			audio.Play();
			
			if(weaponAnimation)
				weaponAnimation.Fire();
			
			yield return new WaitForSeconds(knife.delayTime);
			// The hit object spawns after delayTime, so it lines up with the swing animation
			// started above.
			Transform instantiatedProjectile = Instantiate(knife.bullet, firePoint.position, firePoint.rotation) as Transform;
			if(instantiatedProjectile != null)
				instantiatedProjectile.GetComponent<Bullet>().doDamage = true;
			lastShot = Time.time;
		}
	}

	void Aiming()
	{
		//Machine Gun
		if(aimed)
		{
			currentPosition = Aim.aimPosition;
			currentFov = Aim.toFov;
			// The spread is always taken from the machineGun settings, whatever the GunType.
			errorAngle = machineGun.AimErrorAngle;
			walkSway.bobbingAmount = Aim.aimBobbingAmount;
		}
		else
		{
			currentPosition = defaultPosition;
			currentFov = defaultFov;
			errorAngle = machineGun.NoAimErrorAngle;
			walkSway.bobbingAmount = defaultBobbingAmount;
		}
		
		// Moves a fraction deltaTime/smoothTime of the remaining gap each frame. For example, with
		// smoothTime 5 at 50 fps, that is 0.4% per frame, so the pose eases in slowly.
		transform.localPosition = Vector3.Lerp(transform.localPosition, currentPosition, Time.deltaTime/ Aim.smoothTime);
		Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, currentFov, Time.deltaTime/ Aim.smoothTime);

		RaycastHit hit = new RaycastHit ();
		Ray ray = new Ray ();
		// The ray starts two units ahead of the camera along the weapon's forward axis.
		ray.origin = mainCameraT.position + tf.transform.forward*2;
		ray.direction = tf.transform.forward;
		int layerMask = 1 << LayerMask.NameToLayer("Player");
		// The first cast sees only the Player layer. Its target counts only if it has
		// DrawPlayerName and no name is shown at the moment.
		if (Physics.Raycast (ray, out hit, 1000, layerMask) && hit.collider.GetComponent<DrawPlayerName> () != null && hit.collider.GetComponent<DrawPlayerName>().cShowName <= 0) 
		{
			RaycastHit hitCar = new RaycastHit();
			int carMask = 1 << LayerMask.NameToLayer("Player");
			int ignoreMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
			int projectileMask = 1 << LayerMask.NameToLayer("Projectile");
			// The second cast sees everything except cars, ignored objects and projectiles. The
			// name is shown for showEnemyNameOnSightSecs if this cast hits nothing, or hits
			// something whose root carries DrawPlayerName. Any other object in the way blocks it.
			int finalMask = ~(carMask | ignoreMask | projectileMask);
			if(Physics.Raycast (ray, out hitCar, 1000, finalMask))
			{
				if(hitCar.collider.transform.root.GetComponent<DrawPlayerName>())
				{
					hit.collider.GetComponent<DrawPlayerName>().cShowName = showEnemyNameOnSightSecs;
				}
			}
			else
			{
				hit.collider.GetComponent<DrawPlayerName>().cShowName = showEnemyNameOnSightSecs;
			}
		}
	}
	
	void cameraRecoilDo()
	{
		// The slerp factor is deltaTime times smooth, so the camera eases toward camPos, including
		// back to the rest rotation after each kick.
		Camera.main.transform.localRotation = Quaternion.Slerp(Camera.main.transform.localRotation	, camPos, Time.deltaTime * CameraRecoil.smooth);
	}
	
	void RotationRealism()
	{
		float mouseX = Input.GetAxis("Mouse X");
		float mouseY = Input.GetAxis("Mouse Y");
		
		
		float valueX = 0f;
		float valueY = 0f;
		
		// Mouse movement of 0.1 or less is treated as still. Past that limit, the inner tests
		// reduce to the sign of the input. The target yaw is RotationAmplitude times mouseX, and
		// the target pitch is the negative of RotationAmplitude times mouseY. For example, with
		// amplitude 2 and mouseX 0.5, the target yaw is 1 degree.
		if(Mathf.Abs(mouseX) > 0.1f)
		{
			if(mouseX < 0.1f)
			{
				valueX = -RotRealism.RotationAmplitude*Mathf.Abs(mouseX);
			}
			else
				if(mouseX > 0.1f)
			{
				valueX = RotRealism.RotationAmplitude*Mathf.Abs(mouseX);
			}
		}
		else
		{
			valueX = 0f;
		}
		
		if(Mathf.Abs(mouseY) > 0.1f)
		{
			if(mouseY < 0.1f)
			{
				valueY = RotRealism.RotationAmplitude*Mathf.Abs(mouseY);
			}
			else
				if(mouseY > 0.1f)
			{
				valueY = -RotRealism.RotationAmplitude*Mathf.Abs(mouseY);
			}
		}
		else
		{
			valueY = 0f;
		}
		
		
		Quaternion RotationRealism = Quaternion.Euler(valueY,valueX,0f);
		
		// The target has no base rotation, so the weapon settles back to zero local rotation
		// whenever the mouse is still.
		transform.localRotation = Quaternion.Slerp(transform.localRotation, RotationRealism,Time.deltaTime * RotRealism.smooth);
	}
	
	void SmoothMove()
	{
		//Smooth Movement
		float z = controller.velocity.y;
		float multiply = 0;
		float zAxis = -Input.GetAxis("Vertical");
		
		
		// Vertical speed above maxAmount+1 lowers the weapon, and falling faster than that raises
		// it. With the default 0.5, the limit is ±1.5 units per second.
		if(z > (SmoothMovement.maxAmount + 1f))
		{
			multiply = -SmoothMovement.maxAmount;
		}
		
		if(z < (-SmoothMovement.maxAmount - 1))
		{
			multiply = SmoothMovement.maxAmount;
		}
		
		
		// Forward input is inverted and clamped to ±maxAmount, so moving forward pulls the weapon
		// back.
		if(zAxis > SmoothMovement.maxAmount)
		{
			zAxis = SmoothMovement.maxAmount;
		}
		
		if(zAxis < -SmoothMovement.maxAmount)
		{
			zAxis = -SmoothMovement.maxAmount;
		}
		
		// The target is offset from the current position, not from a rest pose. The shift keeps
		// building while the input lasts, and Aiming's lerp toward currentPosition pulls the
		// weapon back.
		Vector3 SmoothMoveVector = new Vector3(transform.localPosition.x,transform.localPosition.y + multiply,transform.localPosition.z + zAxis);
		
		
		transform.localPosition = Vector3.Lerp(transform.localPosition, SmoothMoveVector,Time.deltaTime * SmoothMovement.Smooth);
	}
	
	void selectWeapon()
	{
		// Re-enables the weapon. Aiming comes back for every kind except the knife, and the weapon
		// always returns unzoomed.
		canFire = true;
		if(GunType != gunType.KNIFE)
			canAim = true;
		
		aimed = false;
		if(weaponAnimation)
			weaponAnimation.takeIn();
		
		if(sniperAnimation)
			sniperAnimation.takeIn();
	}
	
	void deselectWeapon()
	{
		// Clears every action flag, so the weapon cannot fire, aim or stay in a reload while put
		// away.
		aimed = false;
		isReload = false;
		canFire = false;
		canAim = false;
		isReload = false;
		
		if(weaponAnimation)
			weaponAnimation.takeOut();
		
		if(sniperAnimation)
			sniperAnimation.takeOut();
	}
	
	Vector3 GetCenterOfScreen()
	{
		Ray ray = new Ray ();
		// Casts from the camera position along the weapon's forward axis, with no distance limit.
		// Player and Ignore Raycast layers are skipped.
		ray.origin = mainCameraT.position;
		ray.direction = tf.transform.forward;
		
		RaycastHit hit = new RaycastHit();
		int ignoreMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
		int player = 1 << LayerMask.NameToLayer("Player");
		int finalMask = ~(ignoreMask | player);
		// A hit tagged ignoreAim is treated like a miss. Either way, the fallback is a point 100
		// units ahead of the weapon.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, finalMask) && hit.collider.tag != "ignoreAim") 
		{
			return hit.point;
		}
		else
			return tf.position+tf.forward*100;
	}
}
