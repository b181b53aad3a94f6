/// <summary>
/// Depth of field options; the first four enums set explicit integer values rather than ordinals.
/// </summary>
public enum DofResolution {
	High = 2,
	Medium = 3,
	Low = 4,
}

public enum DofBlurriness {
	Low = 1,
	High = 2,
	VeryHigh = 4,
}

/// <summary>
/// The value 3 equals Background's 1 OR Foreground's 2.
/// </summary>
public enum BokehDestination {
	Background = 1,
	Foreground = 2,
	BackgroundAndForeground = 3,
}

public enum Dof34QualitySetting {
	OnlyBackground = 1,
	BackgroundAndForeground = 2,
}

public enum DofResolutionSetting {
	Low,
	Normal,
	High,
}

public enum DofQualitySetting {
	Low,
	Medium,
	High,
}
