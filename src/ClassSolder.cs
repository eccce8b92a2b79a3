using System;

/// <summary>
/// A recruit in the player's army.
/// </summary>
[Serializable]
public class ClassSolder
{
    public int clan;
    public int type;
}
