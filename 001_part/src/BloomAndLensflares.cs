/// <summary>
/// Declares HDR bloom on, off or auto choices and screen or additive bloom blending.
/// </summary>
public enum HDRBloomMode {
	Auto,
	On,
	Off,
}

public enum BloomScreenBlendMode
{
	Screen,
	Add,
}
