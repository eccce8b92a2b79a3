/*
 * Moves a town character by wandering a waypoint graph from sc_path and by turning to face a
 * conversation partner. Start slows the man to 0.6 and rolls the random dialogue attitudes read
 * elsewhere. SetPoint starts a walk. Update then runs toward a scattered spot near each point and,
 * on arrival, calls NextPoint to choose a linked point, avoiding an immediate return where it can.
 */
using UnityEngine;

public class sc_bot_town : MonoBehaviour
{
    public sc_game script_game;
    public sc_path script_path;

    public enum EnumBotDoing
    {
        none,
        talk
    }

    public EnumBotDoing doing;
    /// <summary>
    /// The waypoint being walked to, and the one walked from before it. NextPoint uses the second
    /// to avoid turning straight back.
    /// </summary>
    public ClassPathPoint point;
    public ClassPathPoint point_old;
    public bool go_to_target;
    public Vector3 target_position;
    public Vector3 target_angle;
    public float target_distance;

    [HideInInspector]
    public sc_man_new talk_man;
    [HideInInspector]
    public int dialog_want_talk;
    [HideInInspector]
    public int dialog_want_fame;
    [HideInInspector]
    public int dialog_want_recruit;
    [HideInInspector]
    public int dialog_dept;
    [HideInInspector]
    public int dialog_type_man;
    [HideInInspector]
    public bool dialog_fame;

    public sc_man_new script_man;
    private Rigidbody rigid_body;

    private void Start()
    {
        script_man = GetComponent<sc_man_new>();
        rigid_body = GetComponent<Rigidbody>();

        if (!script_game)
        {
            script_game = GameObject.Find("Game").GetComponent<sc_game>();
        }

        script_man.speed = 0.6f;
        dialog_want_talk = Random.Range(0, 3);
        dialog_want_fame = Random.Range(0, 3);
        dialog_want_recruit = Random.Range(0, 5);
        // Integer range with an exclusive upper bound: level 2 gives 10–199.
        dialog_dept = Random.Range(script_man.level * 5, script_man.level * 100);
        dialog_type_man = script_man.type;
    }

    private void Update()
    {
        // Facing a talker overrides walking. go_to_target is left unchanged, so the walk resumes
        // once talk_man is cleared.
        if (talk_man)
        {
            var diff = talk_man.transform.position - transform.position;
            target_angle = Quaternion.LookRotation(diff).eulerAngles;
            script_man.RotateTo(target_angle.y);
        }
        else if (go_to_target)
        {
            target_distance = Vector3.Distance(target_position, transform.position);

            var diff = target_position - transform.position;
            if (diff != Vector3.zero)
            {
                target_angle = Quaternion.LookRotation(diff).eulerAngles;
            }

            // Arrival radius of 1 unit. With no waypoint set, the bot simply stops.
            if (target_distance < 1.0f)
            {
                if (point != null)
                {
                    NextPoint();
                }
                else
                {
                    go_to_target = false;
                }
            }
            else
            {
                script_man.Run(script_man.transform.TransformDirection(Vector3.forward), Vector3.forward, target_angle.y, true);
            }
        }
    }

    private void NextPoint()
    {
        if (point.near_point.Count <= 0)
        {
            go_to_target = false;
            return;
        }

        // near_point holds indices into script_path.path.
        var pt = script_path.path[point.near_point[Random.Range(0, point.near_point.Count)]];

        if (point.near_point.Count > 1)
        {
            // One draw plus up to five re-draws. With two neighbours, the chance of going straight
            // back is (1/2)^6 = 1/64. A single neighbour is a dead end and is always taken.
            for (int i = 0; i < 5; i++)
            {
                if (pt == point_old)
                {
                    pt = script_path.path[point.near_point[Random.Range(0, point.near_point.Count)]];
                }
                else
                {
                    break;
                }
            }
        }
        point_old = point;

        SetPoint(pt);
    }

    public void SetPoint(ClassPathPoint _point)
    {
        point = _point;
        // Scatters the goal over a square of side 2·radius around the point.
        target_position = point._position + new Vector3(Random.Range(-point.radius, point.radius), 0f, Random.Range(-point.radius, point.radius));
        go_to_target = true;
    }
}
