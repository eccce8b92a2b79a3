using System;

/// <summary>
/// The texts of one language.
/// </summary>
[Serializable]
public class ClassLanguageText
{
    public string[] text;
}
