// Stand-ins for outside assets that the game names only as types, in interfaces of 002_part/src/enum.cs
// (IRadarReceiver, ITerraVolEnhance): a radar component and the voxel-terrain types. Bare: nothing calls them.
using UnityEngine;

public class Radar : MonoBehaviour { }

public class TerraMap { }

public class Chunk { }

public static class TerraVol
{
    public class Block { }
    public struct Vector3i { }
}
