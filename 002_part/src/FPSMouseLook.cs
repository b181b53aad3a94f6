using UnityEngine;

/// <summary>
/// The on-foot player's mouse look, on MouseLook's limits and sensitivities: the body turns with
/// MouseX, the head nods with MouseY (within minimumY..maximumY), each by the axis, the mouse's
/// motion in this frame, times its sensitivity, and the turn holds while the mouse rests. A shot's
/// recoil kicks the view up and eases back.
/// </summary>
public class FPSMouseLook : MouseLook
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public new RotationAxes axes = RotationAxes.MouseXAndY;
	public float recoilReturn = 5;
	float recoil;
	float turn, nod;

	public void Recoil(float amount)
	{
		recoil += amount;
	}

	public override void Update()
	{
		if (axes != RotationAxes.MouseY) turn = ClampAngle(turn + Input.GetAxis("Mouse X") * sensitivityX, minimumX, maximumX);
		if (axes != RotationAxes.MouseX) nod = ClampAngle(nod + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
		transform.localRotation = originalRotation * Quaternion.AngleAxis(turn, Vector3.up) * Quaternion.AngleAxis(nod + recoil, Vector3.left);
		recoil = Mathf.Lerp(recoil, 0, Time.deltaTime * recoilReturn);
	}
}
