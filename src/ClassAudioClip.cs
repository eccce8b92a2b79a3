using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of clips to choose from.
/// </summary>
[Serializable]
public class ClassAudioClip
{
    public List<AudioClip> sound = new List<AudioClip>();
}
