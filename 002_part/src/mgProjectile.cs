using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Projectile that explodes by proximity to the nearest enemy or on contact, dealing falloff area
/// damage once.
/// </summary>
public class mgProjectile : MonoBehaviour 
{
	//hit effect prefab will be put in this place automatically
	public GameObject impactPrefab; 
	public GameObject [] impactPrefabs;
	public GameObject hitBlastFX;
	public GameObject damageBlast;
	public GameObject damageBlastBIG;
	public GameObject DestroyAfterObject;
	
	Game g;	
	
	Transform tf;
	Rigidbody rb;
		
	[HideInInspector] public Car car;
	[HideInInspector] public NetCar netcar;
	
	bool alive;
	
	public float explodeDistThresh;
	bool forShowOnly; //true if projectile is for showing only, not damage
	
	public float DestryAfterDuration = 10.0f;
	public float additionalDamageArea = 20.0f;
	public float dmgCoef = 4.0f;
	
	/// <summary>
	/// With prevDist, tracks the closest approach so the explosion can be placed there.
	/// </summary>
	Car closestEnemy; //used for only dealing damage to closest enemy
	float prevDist = 999999.0f;
	Vector3 closestPos;
	
	public GameObject fx_splash;
	
	public string collisionType = "rb"; //rb, cc (character controller)

	public GameObject blueFX;
	public GameObject redFX;
	
	[HideInInspector] public Car enemyTargetForShowOnly;
	
	// Use this for initialization
	void Awake () 
	{
		g = FindObjectOfType(typeof(Game)) as Game;
		
		tf = transform;		
		this.rb = rigidbody;
		
		blueFX.SetActive(false); //always start with no fx in single-player
		redFX.SetActive(false);
			
		//single player?
		if (Game.dbNetOff) assignTeamName("blue");
	}
	
	List<Car> teamEnemies;
	/// <summary>
	/// Returns true once the projectile starts moving away from a locked enemy, after stepping back
	/// to the closest point seen. Needs teamEnemies set by fire().
	/// </summary>
	public bool checkArea()
	{
		//range-based check if projectile is near to the closest enemy (in cluster mode).
		foreach(Car tca in teamEnemies)
		{
			if (tca == null || tca.tf == null) continue;
			
			float tDist = Vector3.Distance(tf.position, tca.tf.position);
			
			if ((tDist < explodeDistThresh) && (tDist <= prevDist))
			{
				closestEnemy = tca;
				prevDist = tDist;
				// Locks onto the first enemy within range; later enemies are not compared.
				break;
			}
		}
		
		if (closestEnemy!=null) 
		{
			float newDist = Vector3.Distance(tf.position, closestEnemy.tf.position);
			
			//store first time for knowing where the moment of least distance was.
			if (newDist > prevDist)	
			{
				tf.position = closestPos; //go back to closestpos to seem as if explosion occurred there
				return true;
			}
			else closestPos = tf.position;	
		}
		
		return false;
	}
		
	public void showFire(Car _car, Car forceTarget)
	{
		print ("showFire=" + _car + "  |  forceTarget=" + forceTarget);
		
		if (forceTarget != null)
		{
			print ("\n FORCE TARGET !!!!!!!!!!!!!");
			enemyTargetForShowOnly = forceTarget;
			if (rigidbody != null) rigidbody.detectCollisions = false;
		}
		
		forShowOnly = true;
		fire(_car);
	}
	
	public void fire(Car _car)
	{
		// Set before the null check so even an aborted projectile is cleaned up.
		Destroy(gameObject, 5.0f); //in case it flies away forever
		
		if (_car == null)
		{
			print ("WARNING: mgProjectile.car is null!  (ABORT) fire()");
			return;
		}
		alive = true;
		car = _car;
		
		//team emitters
		assignTeamName(car.teamName);
						
		if (car.driver != null) netcar = car.driver.GetComponent<NetCar>();
		else netcar = car.GetComponent<NetCar>();
		
		// Enemy list is captured once at fire time; cars spawned later are not checked.
		updateTeamEnemies(); //required for explosions cpu/network usage optimization
	}
	
	public void assignTeamName(string teamName)
	{
		if (teamName == "blue")
		{
			blueFX.SetActive(true);		
		}
		else if (teamName == "red")
		{
			redFX.SetActive(true);			
		}
	}
	
	public void splash()
	{
		Instantiate(fx_splash, transform.position + Vector3.up * 0.05f, Quaternion.Euler(-90.0f, 0.0f, 0.0f));	
	}
	
	public void updateTeamEnemies()
	{
	    teamEnemies = getTeamEnemies();
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		print ("mgProjectile_OnCollisionEnter:" + collision.collider.name);
		
		GameObject target = collision.gameObject;
		
		impact();
	
		if (DestroyAfterObject)
		{
			DestroyAfterObject.transform.parent = null;
			if (DestroyAfterObject.particleSystem)
			{
				DestroyAfterObject.particleSystem.emissionRate = 0.0f;
			}
			
			Destroy (DestroyAfterObject, DestryAfterDuration);
		}			
	}
	
	public void impact()
	{
		if (impactPrefabs.Length > 1)
		{
			// With two or more impact prefabs, index 0 is blue team and index 1 everyone else.
			if (car.teamName == "blue") impactPrefab = impactPrefabs[0];
			else impactPrefab = impactPrefabs[1];
		}
		
		//spawn impact prefab if it is assigned
		if (impactPrefab) 
		{
			GameObject impactE = Instantiate(impactPrefab, transform.position, transform.rotation) as GameObject;
			Destroy(impactE, 2.0f);
		}
		
		explode();
	}
		
	public void explode()
	{
		// Guards double damage when collision and proximity both trigger.
		if (!alive) return; //projectile already exploded
		alive = false;
		
		if (g == null) //can happen if quit while not yet started game, and lingering projectiles hit
		{
			Destroy(gameObject);
			return;
		} 
		
		float actualDist;
		// Damage reaches additionalDamageArea beyond the proximity threshold.
		float fullRadiusDist = this.explodeDistThresh + additionalDamageArea;
		
		if (teamEnemies != null)
		{
			foreach(Car tc in teamEnemies)
			{
				if (tc == null || !tc.isActive) continue;
				
				actualDist = Vector3.Distance(tf.position, tc.tf.position);
				if (actualDist < fullRadiusDist) //in area
				{
					float dmg = 0.0f;
					if (Game.multiplayerMode.Length > 0) //not for single-player mode
					{
						// Falloff: with dmgCoef 4 and no upgrade, an enemy 4 units away takes
						// -4/(4*0.25) = -4, and at 16 units -1.
						dmg = -(dmgCoef + car.damageUpgrade);
						if (actualDist > 0) dmg /= actualDist * 0.25f; //damage is smaller from distance.										
						if (dmg > 0) dmg = 0; //no healing
						
						//friendly fire off
						if (car.teamName != string.Empty && tc.teamName == car.teamName) dmg = 0;						
					
						// Hit blast only shows for hits stronger than 2 damage.
						if (dmg < -2) //that's not a healing/0 dmg or friendly fire
						{
							if (hitBlastFX) //generate a glowing blast where opponent is hit
							{
								GameObject hitBlastFXobj = Instantiate(hitBlastFX, transform.position, transform.rotation) as GameObject;
								Destroy(hitBlastFXobj, 2.0f); //destrory after 2 seconds
							}
						}			
					
						//damage only if local player did the shoot
						bool isAllowedToDealdDamage = false;
						// Only the client owning the shooter applies damage, so each hit is dealt
						// once across the network.
						if (car.isPlayer || (car.driver != null && car.driver.isPlayer)) 
							isAllowedToDealdDamage = true;
						
						if (isAllowedToDealdDamage && dmg < 0 && !forShowOnly) 
						{
							causeDamage(tc, dmg);
						}
						
					}
					else //no multiplayer - single player mode
					{
						print ("WARNING: SINGLE-PLAYER MODE!");
						// Single-player damage grows toward the centre, e.g. threshold 10,
						// distance 4, coef 4 gives -5-24 = -29; beyond the threshold it shrinks
						// to none.
						dmg = -5.0f - (explodeDistThresh - actualDist) * dmgCoef; //damage is smaller from distance.
						if (dmg > 0) dmg = 0; //no healing
						
						//don't damage local player so much
						if (tc.isPlayer) tc.addHealth(dmg * 0.1f); //10%
						else tc.addHealth(dmg);
					}
						
					//cap distance to center, to not scatter on ground
					if (actualDist < explodeDistThresh / 2.0f) actualDist = explodeDistThresh / 2.0f;
					
					
				}
			}	
		}

			
		
		if (renderer) renderer.enabled = false; //main projectile model
				
		//children projectile models
		if (tf.childCount > 0)
		{
			if (tf.GetChild(0).renderer != null) tf.GetChild(0).renderer.enabled = false;
			else Destroy (tf.gameObject);
		}
		// Delay lets effects and trails finish before the object goes.
		Destroy(gameObject, 1.5f);
	}
	
	public void causeDamage(Car _damagedCar, float _dmg)
	{		
		// Hits inside the respawn protection window are dropped with a notice.
		if (_damagedCar.secsSinceKilled < g.spawnProtectionSecs)
		{
			g.inform("(Spawn Protected)");
			return;
		}
		
		//damage blast effect
		if (damageBlast != null)
		{
			GameObject dbb;
			// A killing hit spawns the big blast at the victim instead of at the projectile.
			if (_damagedCar.health + _dmg <= 0)
				dbb = Instantiate(damageBlastBIG, _damagedCar.tf.position, transform.rotation) as GameObject;
			else	
				dbb = Instantiate(damageBlast, transform.position, transform.rotation) as GameObject;

			Destroy(dbb, 2);
		}
		
		
		if (_damagedCar.isPickUp) //picking up flags etc.?
		{
			if (Game.dbNetOff)
			{
				GameObject.Find("dbcarpos").GetComponent<CarManager>().causeDamage(_damagedCar, _dmg); //no mg in single player
			}
			else
			{
				this.netcar.carManager.causeDamage(_damagedCar, _dmg);
			}
		}
		else
		{
			//deal damage to driver if in car
			if (_damagedCar.driver != null) _damagedCar = _damagedCar.driver;

			//disable for player as you MUST be able to live with prev. knowledge of damage
			if (!_damagedCar.isPlayer)
			{
				if (netcar != null)
				{
					this.netcar.doDamage(_damagedCar, _dmg);
				}
				g.informDmg(Mathf.FloorToInt(_dmg), tf.position + Vector3.up); //show damage informing for 'projectile gun' damage	
			}
		}		
	}
	
	List<Car> getTeamEnemies()
	{		
		List<Car> teamEnemies = new List<Car>();
		
		if (car != null)
		{
			foreach(Car tc in FindObjectsOfType<Car>())
			{	
				Car tca = tc as Car;
				if (tca != null) 
				{       
	                // Player cars are skipped; each player applies damage to itself from others'
	                // shots.
	                if (!tca.isPlayer) //let players handle their own physics 
	                {
						bool isActualEnemy = false;
						// In the neutral team everyone is an enemy of everyone else.
						if (tca.teamName != car.teamName) isActualEnemy = true; //true in KOTH too among them selfs.
						else if (car.teamName == "neutral") isActualEnemy = true; //true in KOTH among them selfs.						
						
						if (isActualEnemy) 
						{
							teamEnemies.Add(tca);
						}
	                }
				}
			}
		}
		else print ("WARNING: car is null!");
		
		return teamEnemies;
	}
}
