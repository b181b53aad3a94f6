/// <summary>
/// Declares lens flare styles and a simple-or-advanced tweak mode setting.
/// </summary>
public enum LensflareStyle {
	Ghosting,
	Hollywood,
	Combined,
}

public enum TweakMode {
	Simple,
	Advanced,
}
