/// <summary>
/// Selects between a simple and an advanced color correction mode.
/// </summary>
public enum ColorCorrectionMode {
	Simple,
	Advanced,
}
