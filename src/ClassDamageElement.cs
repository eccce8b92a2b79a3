using System;

/// <summary>
/// One element of a damage feed: an icon and its text.
/// </summary>
[Serializable]
public class ClassDamageElement
{
    public int icon;
    public string text;
}
