using System;

/// <summary>
/// A text table, one entry a language.
/// </summary>
[Serializable]
public class ClassLanguage
{
    public ClassLanguageText[] language;
}
