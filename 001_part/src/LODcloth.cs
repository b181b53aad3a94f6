/*
 * Switches the object's InteractiveCloth simulation by camera position. Awake turns the cloth off.
 * Start then loops every 0.2 seconds while isEnabled, turning the cloth on only when the object is
 * in front of the main camera and within range.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LODcloth : MonoBehaviour
{
	public bool isEnabled = true;
	Component[] components;
	public int assignThreshold;
	[System.NonSerialized]
	static float threshold = 1f;
	public int assignMinDist;
	int minDist = 20;
	UnityScript.Lang.Array hideModels;
	Game g;
	Transform tf;
	Transform camTf;
	[HideInInspector]
	public bool forceUpdate;









	public virtual void Awake() {
		g = (Game) FindObjectOfType(typeof(Game));
		tf = transform;
		
		
		if(assignThreshold > 0)
			threshold = assignThreshold;
		
		if(assignMinDist > 0)
			minDist = assignMinDist;

		components = new Component[] {gameObject.GetComponent(typeof(InteractiveCloth))};
		
		foreach(InteractiveCloth ua in components)
			ua.enabled = false;
		
	}
	public virtual IEnumerator Start() {
		camTf = Camera.main.transform;
		Vector3 cameraRelative = default(Vector3);
		bool isInFront = true;
		
		
		while(isEnabled) {
			cameraRelative = Camera.main.transform.InverseTransformPoint(tf.position);
			if(cameraRelative.z <= 0)
				isInFront = false;
			else
				isInFront = true;
			
			foreach(InteractiveCloth ua in components)
				if(isInFront == false || Vector3.Distance(tf.position,camTf.position) > minDist+tf.renderer.bounds.extents.magnitude*threshold)
					ua.enabled = false;
				else
					ua.enabled = true;
		
		
			yield return new WaitForSeconds(0.2f);
		
		}
	}
	
public virtual void Main() {}
}
