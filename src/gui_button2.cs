using UnityEngine;

/// <summary>
/// A button: a click sets down_pressed until its window reads it.
/// </summary>
public class gui_button2 : MonoBehaviour
{
    public string text;
    public bool down_pressed;

    private void OnMouseDown()
    {
        down_pressed = true;
    }
}
