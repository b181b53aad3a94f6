using UnityEngine;

/// <summary>
/// The on-foot player's motor, on the infantry's root beside its CharacterController: it walks by
/// the Horizontal and Vertical axes the way the body faces, runs while Left Shift is held (canRun),
/// falls to the ground, and takes the player into the nearest pick-up car within carReach or out of
/// the car it drives (E, where Game.carPickupEnabled). EnableHelper switches it by canControl.
/// </summary>
public class FPScontroller : MonoBehaviour
{
	public float walkSpeed = 6;
	public float runSpeed = 11;
	public float carReach = 8;
	[HideInInspector]
	public bool canRun = true;
	[HideInInspector]
	public bool canControl = true;
	public bool prone;
	[HideInInspector]
	public bool grounded;
	[HideInInspector]
	public bool Walking;
	[HideInInspector]
	public bool Running;

	CharacterController controller;
	Car player;
	Game g;
	float fallSpeed;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
		player = GetComponent<Car>();
		g = FindObjectOfType<Game>();
	}

	void Update()
	{
		if (!player.isPlayer) return;
		if (Game.carPickupEnabled && Input.GetKeyDown(KeyCode.E))
		{
			if (g.drivingCar) g.exitCar();
			else enterNearestCar();
		}

		Walking = Running = false;
		// In a car the controller is off (NetCar.enterCar), and the dead stay where they fell.
		if (!controller.enabled || !player.isActive) return;
		Vector3 move = Vector3.zero;
		if (canControl) move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		if (move.magnitude > 1) move = move.normalized;
		if (move.magnitude > 0.01f)
		{
			Running = canRun && Input.GetKey(KeyCode.LeftShift);
			Walking = !Running;
		}
		fallSpeed = grounded ? 0 : fallSpeed + Physics.gravity.y * Time.deltaTime;
		controller.Move((transform.TransformDirection(move) * (Running ? runSpeed : walkSpeed) + Vector3.up * fallSpeed) * Time.deltaTime);
		grounded = controller.isGrounded;
	}

	void enterNearestCar()
	{
		Car nearest = null;
		float nearestDist = carReach;
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("PickUpCar"))
		{
			Car c = o.GetComponent<Car>();
			float dist = Vector3.Distance(c.tf.position, transform.position);
			if (c.isPickUp && dist < nearestDist)
			{
				nearest = c;
				nearestDist = dist;
			}
		}
		if (nearest != null) g.enterCar(nearest);
	}
}
