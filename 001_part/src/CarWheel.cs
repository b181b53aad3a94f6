using UnityEngine;

/// <summary>
/// One wheel of a Car: its collider, its graphics and the state the wheel, skid and smoke code
/// keeps between physics steps.
/// </summary>
public class CarWheel 
{
	public WheelCollider collider;
	public Transform wheelGraphic;
	public Transform tireGraphic;	// the part that spins
	public bool steerWheel;
	public bool driveWheel;
	public int lastSkidmark = -1;	// -1: no skidmark strip to continue
	public Vector3 wheelVelo;
	public Vector3 groundSpeed;	// a field: UpdateWheelGraphics writes groundSpeed.z
	public Vector3 lastEmitPosition;
	public float lastEmitTime;
}
