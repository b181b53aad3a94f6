/*
 * Holds an inspector flag, FixedFloor, true by default; Start does nothing.
 */
using UnityEngine;


public class BattleCenter : MonoBehaviour {
	public bool FixedFloor = true;

	void Start () {
	
	}
	
}
