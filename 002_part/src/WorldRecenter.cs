using UnityEngine;

// keeps the camera pivot at (0, 0, 0)

public class WorldRecenter : MonoBehaviour {

Object[] objects;

[HideInInspector]
public float worldRecenterTime;
public float threshold = 700f;
public bool refreshTerrain = true;

void LateUpdate() {
	// scene recenter
	
	Vector3 pos = gameObject.transform.position;
	// Height is zeroed, so only horizontal distance triggers a shift and nothing moves vertically.
	pos.y = 0;
	
	// recenter scene when camera is away from center
	float mag = pos.magnitude;
	if (mag > threshold) {
		// time stamp of the last recenter
		worldRecenterTime = Time.time;
		
		Transform rootTf;
		
		// root transforms
		objects = Object.FindObjectsOfType(typeof(Transform));
		foreach (Transform objectTf in objects) {
			rootTf = (Transform)objectTf;
			// Only roots move; children follow their parents, so shifting them too would move them
			// twice.
			if (rootTf.parent == null) {
				// Objects on layer 14 stay put.
				if (rootTf.gameObject.layer != 14) {
					rootTf.position -= pos;
				}
			}
		}
		
		// particles
		objects = Object.FindObjectsOfType(typeof(ParticleEmitter));
		foreach (ParticleEmitter particleEmitter in objects) {
			Particle[] particles = particleEmitter.particles;
			for (int i = 0; i < particles.Length; i++) particles[i].position -= pos;
			// Writing the array back applies the shift.
			particleEmitter.particles = particles;
		}
		
		// try to update terrain heights
		// http://answers.unity3d.com/questions/401518/moving-terrain-including-heightmap.html
		if (refreshTerrain && Terrain.activeTerrain) {
			TerrainData data = Terrain.activeTerrain.terrainData;
            float[,] heights = data.GetHeights(0, 0, 0, 0);
            data.SetHeights(0, 0, heights);
		}
	}
}

}
