using UnityEngine;

/// <summary>
/// One weapon of a car's mgGun: how fast it fires and the shot it launches toward the aim.
/// </summary>
public class WeaponLauncher : MonoBehaviour
{
	public float FireRate = 10;

	public void Shoot(mgGun gun, Vector3 aimPos)
	{
	}
}
