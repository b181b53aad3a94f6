using UnityEngine;

/// <summary>
/// A tag of its own kind on a scene object: CarManager spawns a jet at a "SpawnCar" point whose
/// ttag is "jet", a car at any other.
/// </summary>
public class TypeTag : MonoBehaviour
{
	public string ttag = string.Empty;
}
