// Stand-ins for the first-person kit's scripts that TransitionPickup reads: CameraKick on the main
// camera, which names the player object, and FPSPlayer, the player's own script on it.
using UnityEngine;

public class CameraKick : MonoBehaviour
{
    public GameObject playerObj;
}

public class FPSPlayer : MonoBehaviour { }
