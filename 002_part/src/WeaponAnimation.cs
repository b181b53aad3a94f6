using UnityEngine;

/// <summary>
/// A weapon model's animations, on its Animation: "Fire" for a shot, "Reload" over the reload
/// time, "TakeIn" and "TakeOut" when WeaponManager selects the weapon or puts it away.
/// </summary>
public class WeaponAnimation : MonoBehaviour
{
	public void Fire()
	{
		play("Fire");
	}

	public void Reloading(float reloadTime)
	{
		animation["Reload"].speed = animation["Reload"].length / reloadTime;
		play("Reload");
	}

	public void takeIn()
	{
		play("TakeIn");
	}

	public void takeOut()
	{
		play("TakeOut");
	}

	void play(string clip)
	{
		animation.Stop();
		animation.Play(clip);
	}
}
