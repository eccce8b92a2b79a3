using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town's path points for townsfolk to walk.
/// </summary>
public class sc_path : MonoBehaviour
{
    public List<ClassPathPoint> path = new List<ClassPathPoint>();
}
