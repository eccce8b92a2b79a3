using System;

/// <summary>
/// A weapon: type 0 melee, 1 ranged.
/// </summary>
[Serializable]
public class ClassWeapon
{
    public int type;
    public ClassWeaponInfo info;
}
