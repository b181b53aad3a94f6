/*
 * Draws the selected weapon's ammo in a box at the bottom-right of the screen. Update reads the
 * WeaponManager's selected weapon each frame and copies its counts into bulletsLeft and clips.
 * OnGUI then formats them: an infinity sign for a knife, the count alone for a grenade launcher,
 * and "bullets | clips" for any other type.
 */
using UnityEngine;

public class AmmoDisplay : MonoBehaviour
{
	public bool display = true;
	public GUISkin guiStyle;
	
	private int bulletsLeft                         = 0;
	private float clips                             = 0;
	
	private WeaponScript weaponscript               = null;
	private WeaponManager weaponManager             = null;
	private WeaponScript currentWeapon              = null;
	private float color;
	
	void Awake()
	{
		weaponManager = gameObject.GetComponent<WeaponManager> ();
	}
	
	void Update ()
	{
		if (weaponManager.SelectedWeapon)
		{
			weaponscript = weaponManager.SelectedWeapon.GetComponent<WeaponScript> ();
		}
		
		// With nothing selected, the last found WeaponScript is kept; if none was ever found,
		// counts are not read.
		if (!weaponscript) { return; }
		
		if (weaponscript.GunType == WeaponScript.gunType.MACHINE_GUN)
		{
			bulletsLeft = weaponscript.machineGun.bulletsLeft;
			clips       = weaponscript.machineGun.clips;
		}
		
		if (weaponscript.GunType == WeaponScript.gunType.SHOTGUN)
		{
			bulletsLeft = weaponscript.ShotGun.bulletsLeft;
			clips       = weaponscript.ShotGun.clips;
		}
		
		if (weaponscript.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
		{
			clips       = weaponscript.grenadeLauncher.ammoCount;
		}
		
		if(currentWeapon != weaponManager.SelectedWeapon)
		{
			// Eases color toward 0.3; starting at 0 with a deltaTime of 0.02 the factor is 0.4, so
			// the first frame gives 0.12.
			color = Mathf.Lerp(color, 0.3f, Time.deltaTime * 20);
			if(color < 0.32f)
			{
				currentWeapon = weaponManager.SelectedWeapon;
			}
		}
	}
	
	void OnGUI ()
	{
		if (display == false) { return; }
		GUI.skin = guiStyle;
		GUI.color = new Color (1,1,1,0.9f);
		// A 100 by 45 box whose right and bottom edges sit 10 pixels from the screen edges.
		Rect position = new Rect(Screen.width - 110, Screen.height - 55, 100, 45);
		
		// Need to check if gun knife or grenade
		if (weaponscript)
		{
			if (weaponscript.GunType == WeaponScript.gunType.KNIFE)
			{
				// Show an infinity symbol for the knife
				GUI.Box (position, "\u221E");
			}
			
			else if(weaponscript.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
			{
				GUI.Box (position, clips.ToString());
			}
			
			
			//Need to check if the weapon not grenade launcher
			else{
				GUI.Box (position, bulletsLeft + " | " + clips);
			}
		}
	}
}
