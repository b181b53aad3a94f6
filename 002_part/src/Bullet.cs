/*
 * Moves a fired projectile by hand each physics step, checks for water and area explosions, and
 * casts a ray over the distance covered to find hits. A valid hit stops the bullet, pushes
 * rigidbodies and spawns impact effects. For the player's own shots at a car, it then applies or
 * refuses damage through the shared Game object and the mgProjectile on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour
{
	[HideInInspector] public bool         doDamage = false;
	
	public int            speed            = 500;
	public float          life             = 3;
	public int            damage           = 20;
	public int            impactForce      = 10;
	public bool           impactHoles      = true;
	public List<GameObject> impactObjects  = new List<GameObject>();
	
	private Vector3       velocity;
	private Vector3       newPos;
	private Vector3       oldPos;
	private float				  rayUpdateDistance = 40f;
	private bool          hasHit           = false;
	[HideInInspector]
	public mgProjectile   mgProj;
	private Transform tf;
	Game g;


	void Awake()
	{
		g = FindObjectOfType(typeof(Game)) as Game;
		mgProj = GetComponent<mgProjectile>();
		tf = transform;
	}
	
	void Start()
	{
		newPos = transform.position;
		oldPos = newPos;
		// Velocity is speed along the bullet's forward plus the shooter car's current speed in
		// that same direction; a car moving at 20 gives a 500-speed bullet 520.
		velocity = speed * transform.forward;
		
		if (mgProj.car != null && mgProj.car.rb != null)
		{
			velocity += mgProj.car.rb.velocity.magnitude * transform.forward;
		}
		
		Destroy(gameObject, life);
	}
	
	void removeFX()
	{
		mgProj.blueFX.SetActive(false);
		mgProj.redFX.SetActive(false);
	}
	
	
	void FixedUpdate()
	{
		// Don't do anything if we have a hit.
		if (hasHit) { return; }
		
		newPos += velocity * Time.deltaTime;
		
		// if bullet is underwater, do a splash
		if ((mgProj.car != null && newPos.y < mgProj.car.waterY) || (g.water && newPos.y < Game.waterY && !CarCam.insideUnderwaterTunnel))
		{
			mgProj.splash();
			removeFX();
			hasHit = true;
			return;
		}
		
		else
		{
			// if bullet's car explodeDistThresh is > 0
			if (mgProj.car != null && mgProj.explodeDistThresh > 0 && mgProj.checkArea())
			{
					removeFX();
					mgProj.impact();
			}
			
			Vector3 dirVec = newPos - oldPos;
			float dirMag   = dirVec.magnitude;
			// delta distance between old position and new position

			rayUpdateDistance = Vector3.Distance(tf.position, g.cam.tf.position) * 0.3f;

			if (dirMag > rayUpdateDistance)
			{
				RaycastHit hit;
				
				int ignoreLayers = 1 << LayerMask.NameToLayer("Ignore Raycast");
				int ignoreLayers1 = 1 << LayerMask.NameToLayer("TrackWall");
				int ignoreLayers2 = 1 << LayerMask.NameToLayer("Player");
				
				// Mask keeps every layer except Ignore Raycast, TrackWall and Player.
				int layerMask = ~(ignoreLayers | ignoreLayers1 | ignoreLayers2);
				if(Physics.Raycast(oldPos, dirVec, out hit, dirMag,layerMask))
				{
					bool validHit = false;
					
					Quaternion newRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
					
					Car otherCar = hit.transform.root.GetComponent<Car>();
					
					if (otherCar != null && otherCar.type == "car")
					{
						validHit = true;
					}
					
					// Note: fixed it so can't shoot yourself
					if (otherCar != null && otherCar == mgProj.car)
					{
						validHit = false;
					}
					
					else
					{
						if (impactHoles)
						{
							for (int count=0;count<impactObjects.Count;count++)
							{
								if (impactObjects[count]==null){
									continue;
								}
								
								if (hit.collider.tag == impactObjects[count].name)
								{
									validHit = true;
									GameObject impactFX = Instantiate(impactObjects[count],hit.point,newRot) as GameObject;
									if (impactFX.renderer!=null && !hit.collider.gameObject.isStatic)
										impactFX.renderer.enabled = false;
								}

							}
						}
					}
					
					if (validHit)
					{
						newPos = hit.point;
						hasHit = true;
						
						Vector3 force = (impactForce*2) * tf.forward;
						if (hit.rigidbody)
						{
							hit.rigidbody.AddForceAtPosition(force, hit.point); 
						}
						Collider collider = hit.collider;
						if (collider.tag == "bmBug")
						{
							// Damage is 25 plus Random.Range(0,10), so 25 to 34.
							collider.gameObject.GetComponent<bmStatus>().bmApplyDamage((25+Random.Range(0,10)),transform.forward*50);
						}
						else if (collider.tag.Length >= 10 && collider.tag.Substring(0,10) == "ForceField")
						{
							collider.gameObject.GetComponent<FadeShader>().setAlpha(0.5f);
						}
						
						removeFX();
						mgProj.impact();
						

						
						// Spawn-protected targets and non-enemy, non-pickup cars are refused with
						// a message. Otherwise vehicle-layer hits call causeDamage with a negative
						// coefficient, and hits tagged Blood send ApplyDamageHitBox when doDamage
						// is set.
						if(g.player != null && mgProj.car == g.player && otherCar!=null){
							
							if(otherCar.secsSinceKilled < g.spawnProtectionSecs){
								g.inform("(Spawn Protected)");
							}
							else if(!otherCar.isEnemy && !otherCar.isPickUp){
								
								
								g.inform("(TeamMate Protected)");
								g.informDmg(-999999,transform.position);
							}
							
							else{
							print("HIT: " + hit.transform.name + ":" + hit.transform.tag + "  doDamage=" + doDamage);
							if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Vehicle")){
								mgProj.causeDamage(otherCar,-(mgProj.dmgCoef + mgProj.car.damageUpgrade));


								}
							else if (hit.transform.tag == "Blood" && doDamage == true){
								hit.transform.SendMessageUpwards("ApplyDamageHitBox", damage, SendMessageOptions.DontRequireReceiver);
								print("ApplyDamage:" + damage);
								
							}
								
							}
	

							
						}
						
						
						Destroy (gameObject,1);
					}
				}
				
				// tf still holds the previous step's position here, so the next ray starts one
				// step behind newPos.
				oldPos = tf.position;
			}
		}
		
		
		tf.position = newPos;
	}
}
