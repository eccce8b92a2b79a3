using UnityEngine;

/// <summary>
/// A siege machine; towers are never a target for archers.
/// </summary>
public class sc_siege : MonoBehaviour
{
    public bool tower;
}
