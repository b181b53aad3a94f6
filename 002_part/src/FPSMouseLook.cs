using UnityEngine;

/// <summary>
/// The on-foot player's mouse look: MouseLook kept to the axes it is set to (the body turns with
/// MouseX, the head nods with MouseY), with a shot's recoil kicking the view up and easing back.
/// </summary>
public class FPSMouseLook : MouseLook
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public new RotationAxes axes = RotationAxes.MouseXAndY;
	public float recoilReturn = 5;
	float recoil;

	public void Recoil(float amount)
	{
		recoil += amount;
	}

	public override void Update()
	{
		base.Update();
		// MouseLook turns about up, then about left: Euler y, then x. Only the chosen one stays.
		Vector3 look = (Quaternion.Inverse(originalRotation) * transform.localRotation).eulerAngles;
		if (axes == RotationAxes.MouseX) look.x = 0;
		else if (axes == RotationAxes.MouseY) look.y = 0;
		look.x -= recoil;
		recoil = Mathf.Lerp(recoil, 0, Time.deltaTime * recoilReturn);
		transform.localRotation = originalRotation * Quaternion.Euler(look);
	}
}
