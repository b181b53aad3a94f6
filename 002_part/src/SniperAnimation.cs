/// <summary>
/// A sniper rifle's animations: the same clips as any weapon's.
/// </summary>
public class SniperAnimation : WeaponAnimation
{
}
