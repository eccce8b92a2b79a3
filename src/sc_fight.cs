using UnityEngine;

/// <summary>
/// Battle settings on the "Game" object: castle or near battle, whether attackers may leave their
/// posts, and the defensive posts handed out in order.
/// </summary>
public class sc_fight : MonoBehaviour
{
    public bool castle;
    public bool near_battle;
    public bool can_attack;
    public Vector3[] points_sworder;
    public Vector3[] points_archer;
    public Vector3[] points_attack;
    public int sworder_num;
    public int archer_num;
    public int attack_num;
}
