/// <summary>
/// Declares sun shaft blending, screen or add, and three resolution levels.
/// </summary>
public enum ShaftsScreenBlendMode
{
    Screen,
    Add,
}

public enum SunShaftsResolution
{
    Low,
    Normal,
    High,
}
