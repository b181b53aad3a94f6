/// <summary>
/// Two-level tweak mode setting, basic or complex, with ordinals zero and one.
/// </summary>
public enum TweakMode34 {
	Basic,
	Complex,
}
