using UnityEngine;

/// <summary>
/// The on-foot player's weapons: the WeaponScripts under it, one in hand at a time, the first at
/// the start and then the one of key 1 to 4 in their order. The weapon put away is told
/// "deselectWeapon" and hidden, the one taken shown and told "selectWeapon".
/// </summary>
public class WeaponManager : MonoBehaviour
{
	[HideInInspector]
	public WeaponScript SelectedWeapon;
	WeaponScript[] weapons;

	void Start()
	{
		weapons = GetComponentsInChildren<WeaponScript>();
		foreach (WeaponScript w in weapons) w.gameObject.SetActive(false);
		select(0);
	}

	void Update()
	{
		for (int i = 0; i < weapons.Length; i++)
			if (Input.GetKeyDown(KeyCode.Alpha1 + i) && weapons[i] != SelectedWeapon) select(i);
	}

	void select(int num)
	{
		if (SelectedWeapon)
		{
			SelectedWeapon.SendMessage("deselectWeapon");
			SelectedWeapon.gameObject.SetActive(false);
		}
		SelectedWeapon = weapons[num];
		SelectedWeapon.gameObject.SetActive(true);
		SelectedWeapon.SendMessage("selectWeapon");
	}
}
