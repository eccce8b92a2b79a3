using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The transforms of one team's units or siege machines.
/// </summary>
[Serializable]
public class ClassTransformList
{
    public List<Transform> _transform = new List<Transform>();
}
