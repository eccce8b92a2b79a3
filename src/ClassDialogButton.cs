using System;

/// <summary>
/// A dialog button: its text id, the dialog it opens and the function it runs.
/// </summary>
[Serializable]
public class ClassDialogButton
{
    public int name;
    public int dialog;
    public int function;
}
