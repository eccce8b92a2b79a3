using UnityEngine;

/// <summary>
/// The current language and the text tables, each read as table.language[language].text[id].
/// </summary>
public class sc_language : MonoBehaviour
{
    public int language;
    public ClassLanguage menu_button;
    public ClassLanguage gwn_dialog;
}
