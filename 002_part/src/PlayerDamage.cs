using UnityEngine;

/// <summary>
/// The on-foot player's damage and death.
/// </summary>
public class PlayerDamage : MonoBehaviour
{
	public void killInfantry(Vector3 dir)
	{
	}
}
