using System;

/// <summary>
/// Unit data: the price index of a recruit and the accuracy that lengthens a ranged search.
/// </summary>
[Serializable]
public class ClassUnit
{
    public int price_index;
    public float accuracy;
}
