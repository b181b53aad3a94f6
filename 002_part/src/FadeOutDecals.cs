/*
 * Holds a decal opaque for markDuration seconds, then fades it, and destroys its parent once the
 * assigned hitMesh renderer is disabled.
 */
using UnityEngine;

public class FadeOutDecals : MonoBehaviour {
	public int markDuration = 10;	
	[HideInInspector] public MeshRenderer hitMesh;	

	private float startTime ;

	// Use this for initialization
	void Start () {		
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (startTime + markDuration < Time.time) {
				Color c = renderer.material.color;
			// The fade is frame-rate independent, so alpha falls by 1.0 per second of play.
			c.a -= 1.0f * Time.deltaTime;
			renderer.material.color = c;
		}
		if (hitMesh && !hitMesh.enabled){
			Destroy(transform.parent.transform.gameObject);}
		
	}
}
