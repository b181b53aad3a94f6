/*
 * Bobs the first-person camera while the player is on foot, and keeps the shared game camera or
 * the player root aligned with the player. Awake registers this transform and its child "Weapon
 * Camera" with Game. FixedUpdate steps a timer through a sine cycle and eases localPosition toward
 * an offset from the rest position. Update copies this transform onto g.cam on foot, or moves the
 * root to the driven car.
 */
using UnityEngine;

public class CameraBob : MonoBehaviour
{	
	public float walkBobbingSpeed        = 0.21f;
	public float runBobbingSpeed         = 0.35f;
	public float idleBobbingSpeed        = 0.1f;
	public float bobbingAmount           = 0.1f;			//how far up and down the weapon moves
	public float smooth                  = 1.0f;			//How smooth the motion is
	
	private Vector3 midpoint;
	private GameObject player            = null;
	private float timer                  = 0.0f;
	private float bobbingSpeed;
	private FPScontroller motor          = null;			//Reference to the players fps controller
	private float BobbingAmount          = 0.0f;
	public static Camera  weaponCam;
	public static  Transform infantryCam;
	
	Game g;

	void Awake ()
	{
		// Needs an FPScontroller on the root and a child named "Weapon Camera"; midpoint is the
		// rest position all offsets are measured from.
		player      = (GameObject)transform.root.gameObject;
		motor       = player.GetComponent(typeof(FPScontroller)) as FPScontroller;
		midpoint    = transform.localPosition;
		g = FindObjectOfType<Game>();

		weaponCam = transform.FindChild("Weapon Camera").GetComponent<Camera>();
		infantryCam = transform;
		
		g.weaponCam = weaponCam;
		g.infantryCam = infantryCam;
		

	}
	
	void FixedUpdate ()
	{
		
		if(!g.player.isActive){ return;}
		if(g.player.isInCar){ return;}
		if (motor.prone == true) { return; }
			
		float DefaultSpeed = 1.0f; //what the speed should be at normal timeScale
		
		float offsetWalk = 0f;
        float offsetRun  = 0f;
		float offsetIdle = 0f;
		
		
		if (Time.timeScale == DefaultSpeed) //this is the normal game speed, no slow mo
		{			
			if (offsetWalk != walkBobbingSpeed || offsetRun != runBobbingSpeed || offsetIdle != idleBobbingSpeed)
			{
				offsetWalk = walkBobbingSpeed;
				offsetRun  = runBobbingSpeed;
				offsetIdle = idleBobbingSpeed;
			}
		}
		else  //one of us set Time.timeScale away from 1, so let's compensate for it
		{		
			// Scales each speed by fixedDeltaTime over 0.02, so a fixed step of 0.01 halves the
			// timer advance per step.
			offsetWalk = walkBobbingSpeed * (Time.fixedDeltaTime / 0.02f);
		    offsetRun  = runBobbingSpeed  * (Time.fixedDeltaTime / 0.02f);
			offsetIdle = idleBobbingSpeed * (Time.fixedDeltaTime / 0.02f);
		}
		
		
		float waveslice = 0f;
        float waveslice2 = 0f;
        Vector3 cSharpConversion = midpoint;
		
		// Horizontal offset follows sin(timer) and vertical sin(2·timer), tracing a figure eight
		// over one 2π cycle; the timer wraps to stay in that range.
		waveslice   = Mathf.Sin(timer * 2);		
        waveslice2  = Mathf.Sin(timer);
		
        timer = timer + bobbingSpeed;		
		if (timer > Mathf.PI * 2)
		{
			timer = timer - (Mathf.PI * 2);
		}
		
		if (waveslice != 0)
		{
			float translateChange    = waveslice * BobbingAmount;
		    float translateChange2   = waveslice2 * BobbingAmount;
			float totalAxes          = Mathf.Clamp(1.0f, 0.0f, 1.0f);
			
			float translateChange3   = totalAxes * translateChange;
		    float translateChange4   = totalAxes * translateChange2;
			
			// Offsets apply only while grounded; otherwise the target stays at midpoint.
			if (motor.grounded)
			{
				cSharpConversion  = new Vector3(midpoint.x + translateChange4, midpoint.y + translateChange3, cSharpConversion.z);
			}
		}
		else
		{
			cSharpConversion = midpoint;
		}


	
		
		if(motor.Walking && !motor.Running)
		{
			bobbingSpeed   = offsetWalk;
			BobbingAmount  = bobbingAmount;
		}	
		
		else if(motor.Running)
		{
			bobbingSpeed   = offsetRun;
			BobbingAmount  = bobbingAmount;
		}
		
		// Idle uses 30% of the bob amount; the speed chosen here drives the next step's timer
		// advance.
		if (!motor.Running && !motor.Walking)
		{		
			bobbingSpeed = offsetIdle;
			BobbingAmount  = bobbingAmount*0.3f;
		}
		
		// At smooth 1 and a 0.02 step, the camera closes 2% of the gap each step.
		transform.localPosition = Vector3.Lerp(transform.localPosition, cSharpConversion, Time.deltaTime * smooth);
	}
	
	void Update(){
		if(g.player.isActive && !g.player.isInCar){
			
			g.cam.transform.position = infantryCam.transform.position;
			g.cam.transform.rotation = infantryCam.transform.rotation;
			
		}
		else if(g.player.isInCar && g.player.drivingCar!=null){
			transform.root.position = g.player.drivingCar.transform.position;
			transform.root.rotation = g.player.drivingCar.transform.rotation;
		}
		
		
	}
		
}
