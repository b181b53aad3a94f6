/*
 * Each physics step, when the sibling WeaponScript is a grenade launcher, hides every listed
 * object while its ammo count is 0 and shows them again otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoDeactivator : MonoBehaviour {
	
	public List<GameObject> objectsToDeactivate = new List<GameObject>();
	WeaponScript weapScript;
	
	void Start () {
	weapScript = gameObject.GetComponent<WeaponScript>();
	}

	void FixedUpdate () {
		if(weapScript.GunType == WeaponScript.gunType.GRENADE_LAUNCHER){
			for(int i = 0; i < objectsToDeactivate.Count; i++)
			{
				if(weapScript.grenadeLauncher.ammoCount == 0){
				objectsToDeactivate[i].SetActive(false);
				}
				else
					{
					objectsToDeactivate[i].SetActive(true);
					}
			}
		}
	}
}
