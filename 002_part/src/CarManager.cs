/*
 * Spawns one Car for each numbered spawn marker, keeps the cars in an array indexed by netID minus
 * one, and handles entering, leaving, damage and relocation for them. Start walks markers named
 * with consecutive numbers from 1 and stops at the first gap, then starts a janitor that calls
 * exitPlayer on driverless cars every 3 seconds. insertPlayer and exitPlayer look up the car by
 * netID and the player by NetCar view ID. Awake must find the Game before causeDamage,
 * insertPlayer or exitPlayer run.
 */
using UnityEngine; 
using System.Collections; 

public class CarManager:MonoBehaviour {

	public GameObject[] carPrefabs; 
	public Car[] cars; 
	Game g; 
	void Awake() {
		g = FindObjectOfType(typeof(Game)) as Game; 
	} 

	public int cCarNetID = 0; 
	void Start() {
		if(carPrefabs.Length>0) {
			// The array is sized by tag count, but the loop fills it by name: markers SpawnCar1,
			// SpawnCar2 and SpawnCar3 give netIDs 1 to 3 in slots 0 to 2.
			cars = new Car[GameObject.FindGameObjectsWithTag("SpawnCar").Length]; 
			cCarNetID = 1; 
			while(GameObject.Find("SpawnCar"+cCarNetID)!=null) {
				GameObject spawnCar = GameObject.Find("SpawnCar"+cCarNetID); 
				// Each marker needs a TypeTag; "jet" selects prefab 1, anything else selects
				// prefab 0.
				int carType = 0; if(spawnCar.GetComponent<TypeTag>().ttag=="jet") { carType = 1; }
				GameObject c = Instantiate(carPrefabs[carType], spawnCar.transform.position, spawnCar.transform.rotation) as GameObject; 
				c.GetComponent<Car>().netID = cCarNetID;  

				// A new empty object stores the spawn pose, so the Car holds its own copy of the
				// marker's position and rotation.
				Transform createdPosTag = new GameObject().transform; 
				createdPosTag.position = spawnCar.transform.position; createdPosTag.rotation = spawnCar.transform.rotation; 
				c.GetComponent<Car>().spawnPos = createdPosTag; 
				cars[cCarNetID-1] = c.GetComponent<Car>();  
				cCarNetID++; 
			}
		}
		StartCoroutine(carJanitor());  
	}

	IEnumerator carJanitor() {
		while(cars.Length>0) {
			foreach(Car _car in cars) {
				// A car with no driver and isPickUp false is treated as occupied, so it is pushed
				// through exitPlayer with view ID 0.
				if(_car.driver==null && !_car.isPickUp) {
					exitPlayer(_car.netID, 0);
					print ("Car is now empty:"+_car.netID); 
				}
			} // end foreach car

			yield return new WaitForSeconds(3f); 
		}
	}

	public void spawnCarNearPlayer(Car _player) {
		Car availCar = getAvailableCar(); 
		if(availCar!=null) {
			// Places the car 30 units ahead of the player and 30 units up.
			availCar.tf.position = _player.tf.position + (_player.tf.forward*30f) + (Vector3.up*30f); 
		}
	}

	public Car getAvailableCar() {
		foreach(Car _car in cars) {
			// Returns the first vacant car of type "car", or null if there is none.
			if(_car.type=="car" && _car.driver==null && _car.isPickUp==true) {
				return _car; 
			}
		}
		return null; 
	}

	public void causeDamage(Car _damagedCar, float _dmg) {
		// With a damage of 10 and armorCoef 0.5, addHealth gets 5 and the popup shows 5; a value
		// of 7.8 would display as 7.
		_dmg*=_damagedCar.armorCoef; 
		_damagedCar.addHealth(_dmg); 
		g.informDmg(Mathf.FloorToInt(_dmg), _damagedCar.tf.position+Vector3.up); 
	}

	public bool insertPlayer(int _carNetID, int _viewID) {
		// A view ID that matches the local player returns true with no change here.
		if(g.player!=null && _viewID==g.player.GetComponent<NetCar>().viewID) { 
			return true; 
		}
		Car player = getPlayerByViewID(_viewID); 
		Car car = getCarByNetID(_carNetID); 
		if(car!=null && car.isPickUp && player!=null) { 
			car.insertPlayer(player); 
			// The player's controller stays off while inside; exitPlayer switches it back on after
			// a delay.
			player.tf.GetComponent<CharacterController>().enabled = false; 
			return true; 
		} else if(car==null) {
			print ("WARNING!  Player: "+_viewID+" cannot enter car because the _carNetID:"+_carNetID+" cannot be found!  (ABORT)"); 
		} else if(!car.isPickUp) { // is occupied 
			print ("Player: "+_viewID+" cannot enter car because it is already occupied!  (ABORT)"); 
		}
		return false;  
	}

	public bool exitPlayer(int _carNetID, int _viewID) {
		if(g.player!=null && _viewID==g.player.GetComponent<NetCar>().viewID) { 
			return true; 
		}
		Car player = getPlayerByViewID(_viewID);
		Car car = getCarByNetID(_carNetID); 
		if(car!=null &&!car.isPickUp) {
			print ("Exiting player: "+_viewID+" from Car: "+_carNetID); 
			car.ejectPlayer(player); 
			// player is null when the view ID isn't found; the delayed coroutine checks for that.
			StartCoroutine(startDelayedColliderEnable(player)); 
			return true; 
		} else if(car==null) {
			print ("WARNING!  Player: "+_viewID+" cannot exit car because the _carNetID:"+_carNetID+" cannot be found!  (ABORT)"); 
		} else if(car.isPickUp) {
			print ("Player: "+_viewID+" cannot exit car because it is already Vacant!  (ABORT)"); 
		}
		return false; 
	}

	IEnumerator startDelayedColliderEnable(Car _player){
		yield return new WaitForSeconds(4f); 
		// The controller is re-enabled only if the player still exists and hasn't entered a car
		// again within the 4 seconds.
		if(_player!=null && _player.tf.GetComponent<CharacterController>()!=null && !_player.isInCar) {
			_player.tf.GetComponent<CharacterController>().enabled = true; 
		}
	}

	Car getCarByNetID(int _carNetID) {
		foreach(Car _car in cars) {
			if(_car.netID==_carNetID) {
				return _car; 
			}
		}
		return null; 
	}
	Car getPlayerByViewID(int _viewID) {
		// Scans every NetCar in the scene on each call, and the first match wins.
		NetCar[] nsc; nsc = FindObjectsOfType<NetCar>(); 
		foreach(NetCar _ns in nsc) {
			if(_ns.viewID==_viewID) {
				return _ns.car; 
			}
		}
		return null; 
	}
	
}
