/*
 * Plays a crash sound scaled by collision speed and angle, and spawns a spark effect at the first
 * contact point that is destroyed after one second.
 */
using UnityEngine;

//A CarController example :  handling crash
//meaning contact/collision with another car

[System.Serializable]
public class CrashController : MonoBehaviour 
{
	private SoundController soundController;
	private Car car;
	
	public void OnCollisionEnter (Collision collInfo) 
	{
		if (enabled)
			if (soundController) 
			{
				var intensity = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.01f);
				
				if (collInfo.contacts.Length > 0) 
				{
					// Contacts more than 0.5 below the car's position produce no sound or spark.
					if (car.tf.position.y - collInfo.contacts[0].point.y > 0.5f) return;
					
					// Example: a relative speed of 50 gives 0.5. A head-on hit (dot 1) keeps 0.5,
					// and a grazing hit (dot 0) gives 0.15.
					intensity *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
					
					if (car.fx_spark != null) 
					{
						var impact = (GameObject)Instantiate(car.fx_spark, collInfo.contacts[0].point, Quaternion.identity);	if (impact) { GameObject.Destroy(impact,1); }
					}
					
					soundController.Crash(intensity);
				}
			} 
	} 
	
	public void Main () {}
	
	public void Awake ()
	{
		soundController = (SoundController)transform.root.GetComponent(typeof(SoundController));
		car = (Car)GetComponent(typeof(Car));
	}	
}
