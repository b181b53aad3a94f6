/*
 * Turns the object with smoothed mouse look. Each frame the change in the mouse axes feeds two
 * decaying rates. The rates are added into yaw and pitch angles, which are clamped and applied on
 * top of the rotation saved in Start. Start has to run first, as Unity does before the first
 * Update, or originalRotation is still its default value.
 */
using System;
using UnityEngine;

[Serializable]
public class MouseLook : MonoBehaviour
{
	public float maximumX;

	public float minimumY;

	public float maximumY;

	public float resetCoef;

	public RotationAxes axes = RotationAxes.MouseXAndY;

	public float sensitivityX = 15f;

	public float sensitivityY = 15f;

	public float minimumX = -360f;

	private float rotationX;

	private float rotationY;

	private float xMove;

	private float yMove;

	private float prevMouseX;

	private float prevMouseY;

	public Quaternion originalRotation;

	public MouseLook()
	{
		maximumX = 360f;
		minimumY = -60f;
		maximumY = 60f;
		resetCoef = 0.9f;
	}

	public virtual void Update()
	{
		Quaternion quaternion = new Quaternion();
		Quaternion quaternion2 = new Quaternion();
		float axis = Input.GetAxis("Mouse X");
		float axis2 = Input.GetAxis("Mouse Y");
		// The change in the axis reading is added, not the reading itself. With the axis held at
		// 1, xMove is 0.9 on the first frame, then 0.81, 0.729 and so on, so the turning fades
		// out.
		xMove += axis - prevMouseX;
		yMove += axis2 - prevMouseY;
		xMove *= resetCoef;
		yMove *= resetCoef;
		prevMouseX = axis;
		prevMouseY = axis2;
		rotationX += xMove;
		rotationY += yMove;
		// Yaw stays within -360..360 and pitch within -60..60 by default.
		rotationX = ClampAngle(rotationX, minimumX, maximumX);
		rotationY = ClampAngle(rotationY, minimumY, maximumY);
		quaternion2 = Quaternion.AngleAxis(rotationX, Vector3.up);
		quaternion = Quaternion.AngleAxis(rotationY, Vector3.left);
		((Component)this).transform.localRotation = originalRotation * quaternion2 * quaternion;
	}

	public virtual void Start()
	{
		// Freezing the rigidbody's rotation keeps physics from turning the object against the
		// mouse.
		if ((bool)((Component)this).rigidbody)
		{
			((Component)this).rigidbody.freezeRotation = true;
		}
		originalRotation = ((Component)this).transform.localRotation;
	}

	/// <summary>
	/// Wraps by 360 only once before clamping: -370 becomes -10 and stays -10, while -800 becomes
	/// -440 and is clamped to min.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	public virtual void Main()
	{
	}
}
