using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A town path point: where it is, how far around it to spread, and the indexes of the linked points.
/// </summary>
[Serializable]
public class ClassPathPoint
{
    public Vector3 _position;
    public float radius;
    public List<int> near_point = new List<int>();
}
