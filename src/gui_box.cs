using UnityEngine;

/// <summary>
/// A box of text.
/// </summary>
public class gui_box : MonoBehaviour
{
    public string text;
}
