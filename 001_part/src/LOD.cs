using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LOD : MonoBehaviour {

	// ==============================================================================================
	// LOD ==========================================================================================
	
	// toggles LOD culling on or off.
	public bool isEnabled = true;
	
	// min distance an object can be before disabling its renderer.
	// used when using assignMinDist option in the inspector.
	public float assignMinDist;
	private int minDist = 100;
	
	// distance the camera has to move before lodding again
	private int increment = 20;
	public int assignIncrement;
	
	// quality level adds objects render distances, bigger means objects pop in / out at a shorter distance when turning quality down.
	private float qualityLevelInfluenceCoef = 2;
	public int assignQualityLevelInfluenceCoef;
	
	// lodding threshold
	[System.NonSerialized]
	private static float threshold = 20;
	public float assignThreshold;
	
	// ==============================================================================================
	
	private List<Transform> hideModels = new List<Transform>();
	private Transform tf;
	private Transform camTf;
	
	[HideInInspector]
	public bool forceUpdate;
	
	private Game g;
	
	/// <summary>
	/// Inspector overrides apply only when above zero, so leaving one at zero keeps the default.
	/// The threshold is static, so the last instance to wake sets it for every LOD.
	/// </summary>
	public void Awake(){
		if(assignThreshold > 0)threshold = assignThreshold;
		if(assignMinDist > 0)minDist = (int)assignMinDist;
		if(assignIncrement > 0)increment = assignIncrement;
		if(assignQualityLevelInfluenceCoef > 0)qualityLevelInfluenceCoef = assignQualityLevelInfluenceCoef;
	}
	
	private bool physicsEnabled = true;
	public void enablePhysics(bool @bool){
		// Skips work when the state is unchanged; the flag is stored only after every rigidbody
		// has been updated.
		if(physicsEnabled == @bool)return;
		updateHideModels();
		foreach(Transform o in hideModels){
			// A parent's rigidbody takes precedence, and the child's own rigidbody is then left as
			// it is.
			if(o.parent && o.parent.rigidbody){
				o.parent.rigidbody.detectCollisions = @bool;
				continue;
			}
			if(o.rigidbody){
				o.rigidbody.detectCollisions = @bool;
				continue;
			}
		}
		physicsEnabled = @bool;
	}
	
	/// <summary>
	/// Runs as a coroutine polling every 0.2 seconds; clearing isEnabled ends the loop for good,
	/// and a restart needs Start again.
	/// </summary>
	public IEnumerator Start(){
		g = (Game)FindObjectOfType(typeof(Game));
		tf = transform;
		camTf = Camera.main.transform;
		updateHideModels();

		Vector3 lastCamPos = camTf.position;

		while(isEnabled){
			if(g != null)
				if(Vector3.Distance(lastCamPos, camTf.position) > increment || forceUpdate){
					forceUpdate = false;
					// Example: threshold 20, quality level 3, coefficient 2 gives 20 + 3 * 3 = 29.
					float coef = threshold + Game.qualityLevel * (qualityLevelInfluenceCoef + 1);
					foreach(Transform t in hideModels){
						// A destroyed transform invalidates the list, so it is rebuilt and the
						// pass reruns on the next tick.
						if(!t){
							updateHideModels();
							forceUpdate = true;
							break;
						}
						// if model not in radius turn renderer off.
						if( Vector3.Distance(t.position, camTf.position) > minDist + (t.renderer).bounds.extents.magnitude * coef ){
							t.renderer.enabled = false;
							continue;
						}
						// if model has a rigidbody and is sleeping, has to be turned on first
						// or else it will start floating in the sky.
						if(t.gameObject.rigidbody && t.gameObject.rigidbody.IsSleeping()){
							t.renderer.enabled = true;
							// Enabling the renderer can wake the body, so it is put back to sleep.
							t.gameObject.rigidbody.Sleep();
							continue;
						}
						t.renderer.enabled = true;
					}
					
					// Stored only after a pass, so a pass runs when the camera moves more than
					// increment from the last culled position.
					lastCamPos = camTf.position;
				}
			
			yield return new WaitForSeconds(.2f);
		}
	}
	
	public void updateHideModels(){
		if(!isEnabled)return; // Prefects performance when the object is first pooled in.
		// Collects renderers down to five levels below this object; deeper children and those
		// tagged NoCull are never culled.
		hideModels = new List<Transform>();
		if(tf.renderer) hideModels.Add(tf);
		for (int i = 0; i < tf.childCount; i++){
			Transform tc = tf.GetChild(i);
			if(tc.transform.renderer && tc.gameObject.tag != "NoCull"){
				hideModels.Add(tc.transform);
			}
			for (int ii = 0; ii < tc.childCount; ii++){
				Transform tcc = tc.GetChild(ii);
				if(tcc.transform.renderer && tcc.gameObject.tag != "NoCull") {
					hideModels.Add(tcc.transform);
				}
				for (int iii = 0; iii < tcc.childCount; iii++){
					Transform tccc = tcc.GetChild(iii);
					if(tccc.transform.renderer && tccc.gameObject.tag != "NoCull"){
						hideModels.Add(tccc.transform);
					}
					for (int iiii = 0; iiii < tccc.childCount; iiii++){
						Transform tcccc = tccc.GetChild(iiii);
						if(tcccc.transform.renderer && tcccc.gameObject.tag != "NoCull"){
							hideModels.Add(tcccc.transform);
						}
						for (int iiiii = 0; iiiii < tcccc.childCount; iiiii++){
							Transform tccccc = tcccc.GetChild(iiiii);
							if(tccccc.transform.renderer && tccccc.gameObject.tag != "NoCull"){
								hideModels.Add(tccccc.transform);
							}
						}
					}
				}
			}
		}
	}
}
