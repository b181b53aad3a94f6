/*
 * Tracks hit points for a body, adding regeneration and capping them each second, and ends the
 * body after LifeTime seconds or when damage takes Hp to zero. Damage to the body of the Game's
 * current player car goes to that player's health instead. On death it sends bugKill to the
 * player, spawns a corpse or explosion prefab at Oldbody, and destroys RootBody.
 */
using UnityEngine;

public class bmStatus : MonoBehaviour
{
	public GameObject Deadbody;
	public GameObject DeadbodyExplosion;
	public GameObject Oldbody;
	public GameObject RootBody;
	public AudioClip[] Hitsound;
	public int Hp = 100;
	public int Hpmax = 100;
	public int Hpregen = 0;
	public int LifeTime = 0;
	public bool isPlayer = false;
	private float starttime;
	private Vector3 velositydamage;
	private AudioSource audioSource;
	private float timetemp = 0;
	private bool isLocalPlayer;

	private Game g;
	private Car player;

	void Awake()
	{
		g = FindObjectOfType(typeof(Game)) as Game;
		player = transform.root.GetComponent<Car>();
	}

	void Start ()
	{
		if(g.player != null && player != null && isPlayer && player == g.player)
		{
			isLocalPlayer = true;
		}

		// For example, Hp 150 with Hpmax 100 raises Hpmax to 150, so the cap in FixedUpdate does
		// not cut Hp.
		if(Hpmax <= 0 || Hpmax < Hp)
		{
			Hpmax = Hp;
		}
		timetemp = Time.time;
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		starttime = Time.time;
	}
	void FixedUpdate ()
	{
		// Player bodies skip lifetime, regeneration and the cap.
		if(isPlayer)
			return;

		if(LifeTime > 0  && Time.time > starttime + LifeTime)
		{
			LifeTime = 0; // dies once, though the body goes only at the end of the frame
			Dead();
		}

		// Hpregen is added once per elapsed second; with Hpregen 0 this only refreshes the timer.
		if(Time.time > timetemp + 1)
		{                
			Hp += Hpregen;
			timetemp = Time.time;
		}        
		
		if(Hp > Hpmax)
		{
			Hp = Hpmax;
		}
	}

	public void ApplyBugDamage( Vector3 vel)
	{
        if (player != null && player.isActive == true)
        {
            bmApplyDamage(25, vel);
        }
	}

	public void bmApplyDamage(float damage, Vector3 vel)
	{
		if(isLocalPlayer)
		{
			g.player.addHealth(-damage);
		}
		else
		{
			// An already dead body returns here, so it plays no hit sound.
			if(Hp <= 0)
				return;

			Hp = Mathf.FloorToInt(Hp - damage);
			velositydamage = vel;

			if(Hp <= 0)
			{
				// Range(0, 10) gives 0 to 9, so 6 to 9, four chances in ten, explode the body and
				// the rest leave a corpse.
				if(Random.Range(0, 10) > 5)
				{
					ExplosionBody();
				}
				else
				{
					Dead();
				}
			}
		}
		hitSound();
	}
	public void hitSound()
	{
		if(Hitsound.Length > 0)
		{
			audioSource.clip = Hitsound[Random.Range(0, Hitsound.Length)];
			audioSource.Play();
		}
	}
	void ExplosionBody()
	{
		g.player.SendMessage("bugKill");
		if(DeadbodyExplosion != null)
		{
			GameObject o = Instantiate(DeadbodyExplosion, Oldbody.transform.position, Oldbody.transform.rotation) as GameObject;
			Destroy(o, 9);
		}
		Destroy(RootBody);
	}
	void Dead()
	{
		g.player.SendMessage("bugKill");
		if(Hitsound.Length > 0)
		{
			AudioSource.PlayClipAtPoint(Hitsound[Random.Range(0, Hitsound.Length)], transform.position);
		}
		if(Deadbody != null)
		{
			GameObject o = Instantiate(Deadbody, Oldbody.transform.position, Oldbody.transform.rotation) as GameObject;
			// Poses the spawned corpse like the live body and gives its rigidbodies the stored
			// impact velocity.
			CopyTransformsRecurse(Oldbody.transform, o);			
			Destroy(o, 9);
		}
		Destroy(RootBody);
	}
	void CopyTransformsRecurse(Transform src, GameObject dst)
	    {
	        dst.transform.position = src.position;
	        dst.transform.rotation = src.rotation;
	        if (dst.rigidbody)
	        {
	            dst.rigidbody.velocity = velositydamage;
	
	        }
	        foreach (Transform child in dst.transform)
	        {
	            // Children are matched by name, and unmatched ones keep the prefab pose.
	            var curSrc = src.Find(child.name);
	            if (curSrc)
	            {
	                CopyTransformsRecurse(curSrc, child.gameObject);
	            }
	        }
	
	    }

}
