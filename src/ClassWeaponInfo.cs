using System;

/// <summary>
/// Weapon numbers: [0] damage, [1] reach, [2] seconds between strikes or shots.
/// </summary>
[Serializable]
public class ClassWeaponInfo
{
    public float[] info;
}
