/*
 * Hides the listed NPC objects at start, then activates them when an object tagged Player enters
 * this trigger, and removes the trigger so it fires once.
 */
using UnityEngine; 

public class MonsterTrigger : MonoBehaviour {
	public GameObject[] npcsToTrigger;
		    

	void Start() {
		if (npcsToTrigger[0]) {
			for (int i = 0; i < npcsToTrigger.Length; i++) {
				if(npcsToTrigger[i] == null)
					continue;
				npcsToTrigger[i].SetActive(false);	
			}
		}
	}

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "Player") {
			if (npcsToTrigger[0]) {
				for (int i = 0; i < npcsToTrigger.Length; i++) {
					if(npcsToTrigger[i] == null)
						continue;
					npcsToTrigger[i].SetActive(true);	
					
				}
				// This is reached only when the first slot is set; otherwise nothing activates and
				// the trigger stays.
				Destroy(transform.gameObject);
			}
		}
	}
		
}
