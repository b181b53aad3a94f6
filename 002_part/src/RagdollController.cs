/*
 * Freezes the ragdoll's bodies after three seconds. For the local player's ragdoll, the game
 * camera tracks the head while the player is inactive.
 */
using UnityEngine;
using System.Collections;

public class RagdollController : MonoBehaviour {

	public Transform headT;

	public GUISkin guiSKin;

	bool gui;

	[HideInInspector]
	public bool isPlayer;

	private Game g;

	private void Awake()
	{
		g = FindObjectOfType<Game>();
		StartCoroutine(sleepRigidbody());
	}

	void FixedUpdate()
	{
		if (isPlayer && !g.player.isActive)
		{
			// A lerp factor of 0.5·deltaTime eases the camera toward a point 20 units above the
			// head.
			g.cam.transform.position = Vector3.Lerp(g.cam.transform.position, headT.position + Vector3.up * 20.0f, Time.deltaTime * 0.5f);
			g.cam.transform.LookAt(headT.position);
		}
	}

	IEnumerator sleepRigidbody()
	{
		yield return new WaitForSeconds(3.0f);
		foreach(Rigidbody c in transform.root.GetComponentsInChildren<Rigidbody>())
		{
			c.isKinematic = true;
		}

	}
}
