/*
 * Turns trigger contacts between the player's car and another car into a damage value. That value
 * is sent to the player's car and also reported to Game as a number. Zones on other cars turn
 * their collider off in Start, and OnTriggerEnter returns at once for them.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CarDmgZone : MonoBehaviour 
{
	public float dmgCoef = 1.0f;
	private Car car;
	private Game g;

	public void Awake ()
	{
		g = (Game)FindObjectOfType(typeof(Game));
	}
	
	public void Start () 
	{
		car = (Car)transform.root.GetComponent(typeof(Car));
		if (car != g.player) 	GetComponent<Collider>().enabled = false;
	}
	
	public void OnTriggerEnter (Collider col) 
	{
		if (car != g.player) return;
		var otherCar = (Car)col.gameObject.transform.root.GetComponent(typeof(Car));
		if (!otherCar) return;
		var p = 0.0f;
		// Damage applies when the player's car is neutral, the other car is neutral, or the two
		// cars are on different teams.
		if (car.teamName == "neutral" || 
		    otherCar.teamName != car.teamName || otherCar.teamName =="neutral") {
			if (otherCar.secsSinceKilled < 10.0f &&
			    car.secsSinceKilled >= 10.0f) {
				//agressor caused damage! reward to player and penalty on agressor.
				print("No Damage during SPAWN!");
				return;
			}
			if (otherCar == car) { print("ABORT enemy and car are the same!"); return;}
			var MyP = new ArrayList();
			
			MyP.Add(car);
			MyP.Add(otherCar);
			// Example: the player moves at 10, the other car at 5, there is no vertical term and
			// dmgCoef is 1. Then p is -1, -0.4 is sent, and informDmg gets -floor(-4 - 1) = 5.
			p = - car.rb.velocity.magnitude*0.1f; 
			if (car.rb.velocity.magnitude <= otherCar.rb.velocity.magnitude)
				p -= (car.rb.velocity.magnitude-otherCar.rb.velocity.magnitude)*0.2f;
			
			if (car.rb.position.y > otherCar.rb.position.y && car.rb.velocity.y - otherCar.rb.velocity.y < 0)
				p += (car.rb.velocity.y - otherCar.rb.velocity.y)*0.5f;
			p *= dmgCoef;
			p *= 0.4f;//decrease damage!
			
			MyP.Add(p);
			// The list holds the player's car, the other car and p, in that order.
			car.gameObject.SendMessage ("doDamageParams", MyP);
			
			p = -Mathf.FloorToInt(p * 10 - 1);
			g.informDmg((int)p, otherCar.tf.position);
		}
		
	}
	
	public void Main () {}
}
