/// <summary>
/// Lists three lens flare styles: ghosting, anamorphic, or both combined.
/// </summary>
public enum LensflareStyle34 {
	Ghosting,
	Anamorphic,
	Combined,
}
