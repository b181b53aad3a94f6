using UnityEngine;

/// <summary>
/// One weapon of a car's mgGun: how fast it fires and the shot it launches toward the aim.
/// </summary>
public class WeaponLauncher : MonoBehaviour
{
	public float FireRate = 10;
	// mgProjectile with its Bullet
	public GameObject projectile;

	// The car is handed on before the shot's Start, so its Bullet flies with the car's speed.
	// A remote car's shot is only shown: it deals no damage here.
	public void Shoot(mgGun gun, Vector3 aimPos)
	{
		GameObject shot = Instantiate(projectile, transform.position, Quaternion.LookRotation(aimPos - transform.position)) as GameObject;
		mgProjectile proj = shot.GetComponent<mgProjectile>();
		if (gun.car.isNetEnemy) proj.showFire(gun.car, null);
		else proj.fire(gun.car);
	}
}
