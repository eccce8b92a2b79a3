using System;

/// <summary>
/// A dialog: text id, function run on load, money shown, whether back closes the window, and its buttons.
/// </summary>
[Serializable]
public class ClassDialog
{
    public int text;
    public int function;
    public int money;
    public bool back;
    public ClassDialogButton[] button = new ClassDialogButton[0];
}
