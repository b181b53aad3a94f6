/// <summary>
/// Names seven anti-aliasing modes, numbered from zero in declared order.
/// </summary>
public enum AAMode
{
    FXAA2,
    FXAA3Console,
    FXAA1PresetA,
    FXAA1PresetB,
    NFAA,
    SSAA,
    DLAA,
}
