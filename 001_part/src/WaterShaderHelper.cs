/*
 * Each frame caps the material's shader LOD at 600 and sets _WorldLightDir from lightDir, or from
 * a fixed vector.
 */
using UnityEngine;

public class WaterShaderHelper : MonoBehaviour 
{
	public Transform lightDir;
	
	public void Update() 
	{
	
		Material mtl = renderer.material;
		mtl.shader.maximumLOD = 600;
		
		if (lightDir)
			mtl.SetVector("_WorldLightDir", lightDir.forward);
		else
			mtl.SetVector("_WorldLightDir", new Vector3(0.7f,0.7f,0.0f));

	}
	
}
