using UnityEngine;

/// <summary>
/// A label, shown while enabled.
/// </summary>
public class gui_label : MonoBehaviour
{
    public string text;
}
