using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen damage feed: elements are kept in the order they came for display.
/// </summary>
public class gui_damage : MonoBehaviour
{
    public List<ClassDamageElement> element = new List<ClassDamageElement>();

    public void AddElement(int _icon, string _text)
    {
        element.Add(new ClassDamageElement { icon = _icon, text = _text });
    }
}
