using UnityEngine;

/// <summary>
/// The on-foot player's damage and death, on the infantry's root: a hit (an explosion's
/// ApplyDamage, a bullet's ApplyDamageHitBox) takes health and flashes the screen red (PainFade),
/// HealthText shows the health, and at death the body becomes the ragdoll, pushed the way of the
/// blow, that the camera follows (RagdollController) until the player revives.
/// </summary>
public class PlayerDamage : MonoBehaviour
{
	public GameObject ragdoll;
	public float ragdollForce = 10;
	public float painFadeSecs = 0.5f;

	Car car;
	HealthText healthText;
	GameObject deadBody;

	void Awake()
	{
		car = GetComponent<Car>();
		healthText = FindObjectOfType<HealthText>();
	}

	void Update()
	{
		if (car.isPlayer && healthText) healthText.healthGui = car.health;
	}

	void ApplyDamage(float damage)
	{
		car.addHealth(-damage);
		if (!car.isPlayer) return;
		// PainFade's fade ends by destroying its own object, which is therefore the one it paints.
		GameObject pain = new GameObject("PainFade");
		PainFade fade = pain.AddComponent<PainFade>();
		fade.painFadeObj = pain;
		fade.FadeIn(Color.red, painFadeSecs);
	}

	void ApplyDamageHitBox(int damage)
	{
		ApplyDamage(damage);
	}

	public void killInfantry(Vector3 dir)
	{
		deadBody = Instantiate(ragdoll, transform.position, transform.rotation) as GameObject;
		foreach (Rigidbody r in deadBody.GetComponentsInChildren<Rigidbody>()) r.velocity = dir * ragdollForce;
		deadBody.GetComponent<RagdollController>().isPlayer = car.isPlayer;
	}

	void reviveInfantry()
	{
		Destroy(deadBody);
	}
}
