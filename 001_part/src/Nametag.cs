/*
 * Keeps a tag above its parent car, turned toward the main camera and scaled with the car's
 * distance to it; bot cars switch it off, and assignTeam tints it.
 */
using UnityEngine;

/* Nametag */

[System.Serializable]
public class Nametag : MonoBehaviour {
	
	private Transform tf;
	
	public float scaleCoef = 1;
	
	public float yPos = 1;
	
	private Transform tfCam;
	private float sc;
	
	private Car car;
	
	public void Awake(){
		tf = transform;
	}
	
	public void Start() {
		if(Camera.main) tfCam = Camera.main.transform;
		car = (Car)tf.parent.gameObject.GetComponent(typeof(Car));
		if(car.isBot)
			gameObject.SetActive(false);
	}
	
	public void assignTeam(object teamName){
		if(object.Equals(teamName, "red"))
			renderer.material.color = new Color(1, 0.3f, 0.3f, 0.8f);
		else
			renderer.material.color = new Color(0.3f, 0.3f, 1, 0.8f);
	}
	
	private float cShowEnemyTag = 0.0f;
	public void showEnemyTag(){
		cShowEnemyTag = 5;
	}
	
	public void Update () {
		if(!car || !car.isInFront)return;
		
		
		// Example: distToCam 50 and scaleCoef 1 give sc = 1 + 4 = 5, placing the tag yPos + 5
		// above the car.
		sc = (1 + car.distToCam * 0.08f) * scaleCoef;
		
		tf.LookAt(Camera.main.transform.position);
		tf.localScale = new Vector3(-sc, sc, sc);		
		tf.position = tf.parent.transform.position + new Vector3(0, yPos + sc, 0);
	}
}
