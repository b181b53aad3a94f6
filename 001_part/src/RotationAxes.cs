/// <summary>
/// Chooses which mouse axes drive rotation: both, only X, or only Y.
/// </summary>
public enum RotationAxes {
	MouseXAndY,
	MouseX,
	MouseY,
}
