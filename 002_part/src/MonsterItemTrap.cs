/*
 * Keeps the listed NPC objects inactive from Start until ActivateObject switches them all on.
 */
using UnityEngine; 

public class MonsterItemTrap : MonoBehaviour {
	public GameObject[] npcsToTrigger;		    

	void Start() {
		// If the first slot is empty, none of the objects are toggled.
		if (npcsToTrigger[0]) {
			for (int i = 0; i < npcsToTrigger.Length; i++) {
				npcsToTrigger[i].SetActive(false);	
			}
		}
	}

	void ActivateObject() {
		if (npcsToTrigger[0]) {
			for (int i = 0; i < npcsToTrigger.Length; i++) {
				npcsToTrigger[i].SetActive(true);	
			}
		}
	}
}
