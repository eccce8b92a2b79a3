using UnityEngine;

/// <summary>
/// Shows and hides the game's windows (0 is the dialog window) and holds the townsperson being
/// talked to.
/// </summary>
public class windows : MonoBehaviour
{
    public GameObject[] window;
    public sc_bot_town script_man_talk;

    /// <summary>
    /// Shows or hides window _index; showing a dialog window loads its first dialog, and hiding
    /// with _end_talk lets the townsperson walk on.
    /// </summary>
    public void ActivateWindow(bool _active, int _index, int _value, bool _flag, bool _end_talk)
    {
        window[_index].SetActive(_active);

        if (_active)
        {
            var script_dialog = window[_index].GetComponent<win_dialog>();
            if (script_dialog)
            {
                script_dialog.Activate();
            }
        }
        else if (_end_talk && script_man_talk)
        {
            script_man_talk.talk_man = null;
            script_man_talk = null;
        }
    }
}
