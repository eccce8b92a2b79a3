/*
 * Steers one computer-controlled fighter each frame through its sc_man_new, using Run, RotateTo,
 * RotateVer and Kick. Timed Invoke loops started in Start keep its knowledge current. FindEnemy
 * picks the nearest visible living enemy within a weapon-dependent radius and, for type 1 weapons,
 * falls back to FindSiege. FindTarget chooses a unit or the game's target point to walk toward
 * and, when a NavMesh agent exists, plans a path with GoNMA. Update then either fights the current
 * enemy (type 0 closes in and kicks, type 1 aims from range) or walks to target_position along
 * path corners, a squad marker or a defence slot. The agent only plans paths; the man script moves
 * the body.
 */
using UnityEngine;
using UnityEngine.AI;

public class sc_bot_new : MonoBehaviour
{
    /// <summary>
    /// Current fight target: a unit transform set by FindEnemy or a siege transform set by
    /// FindSiege. While it is set, Update uses the fight branch and not the walking branch.
    /// </summary>
    private Transform enemy;
    /// <summary>
    /// True while the bot has somewhere to walk. Update reads it only when there is no enemy to
    /// fight.
    /// </summary>
    public bool target;
    public bool can_command = true;
    public Transform squad_target;
    public Vector3 target_position;
    /// <summary>
    /// When set, FindTarget leaves the destination alone, arrival distance is measured on the
    /// horizontal plane only, and FindEnemy searches within 10 units.
    /// </summary>
    public bool other_doing;
    public bool castle;
    /// <summary>
    /// Arrival radius for walking. Start overwrites it with 1, and FindTarget raises it to 10 for
    /// loose approaches.
    /// </summary>
    public float stop_distance = 0.5f;
    public bool tactic_defence;
    public int tactic_team;
    /// <summary>
    /// Local-space movement offset used while fighting. It eases toward direction_temp, which is
    /// re-rolled at random intervals.
    /// </summary>
    private Vector3 direction = Vector3.zero;
    private Vector3 direction_temp = Vector3.zero;

    private Vector3 angle = Vector3.zero;
    private Vector3 angle_run = Vector3.zero;
    private bool nma_go;
    private bool fight;
    public bool hit_man;
    /// <summary>
    /// Index into path.corners of the corner currently being walked to.
    /// </summary>
    public int point;
    private float distance;
    private float dir_timer;
    /// <summary>
    /// Random 5–10 s interval between re-rolls of the strafe or mounted manoeuvre. dir_timer counts
    /// up toward it.
    /// </summary>
    private float dir_timer_max = 0;
    private float kick_timer;
    /// <summary>
    /// Seconds between melee attacks, re-rolled after each attack from the man's level.
    /// </summary>
    private float kick_timer_max = 1;
    /// <summary>
    /// Yaw held at a defence slot: -90 for units of tactic_team and 90 for the other side.
    /// </summary>
    private float defence_angle;
    private float nma_timer;
    private float hit_timer;
    private float angle_diff;
    private sc_man_new script_man;
    private sc_man_new script_man_enemy;
    public sc_man_new script_man_target;
    public sc_siege script_siege;
    public sc_game script_game;
    private Rigidbody rigid_body;
    private NavMeshAgent script_nma;
    private NavMeshPath path;
    public Vector3[] path_points;
    public sc_fight script_fight;
    public Transform target_enemy;

    /// <summary>
    /// Mounted manoeuvre code. In melee, 0 charges until just inside reach and then faces the
    /// enemy, 1 rides past with a sideways offset, and 2 rides directly away. In ranged combat, 2
    /// rides at the enemy, 3 and 4 ride at ±90°, 5 and 6 at ±45°, and 0 and 1 issue no Run.
    /// </summary>
    public int horse_doing = 1;

    private void Start()
    {
        script_man = GetComponent<sc_man_new>();
        rigid_body = GetComponent<Rigidbody>();

        // The "Game" object is looked up only when no reference was assigned.
        if (!script_game)
        {
            script_game = GameObject.Find("Game").GetComponent<sc_game>();
        }

        dir_timer_max = UnityEngine.Random.Range(5f, 10f);
        direction_temp = Vector3.forward;

        // Forced to 1 whatever value was set on the component.
        stop_distance = 1f;

        // With updatePosition and updateRotation off, the agent only computes paths and never
        // moves the transform, so movement stays with sc_man_new. GoNMA warps the agent to the
        // body before each plan.
        if (script_game.navmesh)
        {
            script_nma = gameObject.AddComponent<NavMeshAgent>();
            script_nma.updatePosition = false;
            script_nma.updateRotation = false;
            script_nma.radius = 0.03f;
            script_nma.height = 0.18f;
            script_nma.stoppingDistance = 1f;
            script_nma.angularSpeed = 50000;
        }

        // The random 3–5 s delay spreads the first destination choices of many bots over time.
        Invoke("FindEnemy", 2f);
        Invoke("FindTarget", UnityEngine.Random.Range(3f, 5f));

        if (tactic_defence)
        {
            // Runs at 1 s, before the first FindTarget at 3–5 s, so the slot position is already
            // in target_position when FindTarget sets target.
            Invoke("TacticDefence", 1f);
        }
    }

    private void Update()
    {
        // Copied into a public field every frame so the current path corners can be seen outside
        // this script.
        if (path != null)
        {
            path_points = path.corners;
        }

        if (!script_game.pause)
        {
            // When the enemy is a man who has died and there is no siege, neither branch runs, so
            // the bot stands still until FindEnemy next replaces or clears enemy.
            if (enemy && (script_man_enemy || script_siege))
            {
                if (script_man_enemy && !script_man_enemy.death || script_siege)
                {
                    float vel = 0f;
                    var max_distance = 10f;
                    distance = Vector3.Distance(transform.position, enemy.position);
                    // angle holds the pitch and yaw toward the enemy. angle_run starts equal to it
                    // and is changed only for mounted melee.
                    angle = angle_run = Quaternion.LookRotation(enemy.position - transform.position).eulerAngles;
                    // Absolute yaw error between the bot's facing and the enemy direction. It
                    // gates attacks below 45° and the ride-away choice above 80°.
                    angle_diff = Functions.AngleSingle180Abs(angle.y - transform.eulerAngles.y);
                    // Eases the offset toward its goal by 5·deltaTime per frame, about 8% per
                    // frame at 60 fps, so strafes change smoothly.
                    direction = Vector3.Lerp(direction, direction_temp, 5f * Time.deltaTime);

                    if (script_man.weapon_current.type == 0)
                    {
                        // Only man enemies are handled in melee; a siege target gives a type 0 bot
                        // nothing to do here.
                        if (script_man_enemy)
                        {
                            if (script_man.horse)
                            {
                                max_distance = 20f;
                                if (script_man_enemy.script_horse)
                                {
                                    // Half of... rather, the relative speed of the two riders
                                    // divided by 2.5 is added to the reach test below. A closing
                                    // speed of 5 gives 2 extra units, so a fast rider counts as in
                                    // reach earlier.
                                    vel = (script_man.script_horse.GetComponent<Rigidbody>().velocity - script_man_enemy.script_horse.GetComponent<Rigidbody>().velocity).magnitude / 2.5f;
                                }
                                else
                                {
                                    vel = (script_man.script_horse.GetComponent<Rigidbody>().velocity - enemy.GetComponent<Rigidbody>().velocity).magnitude / 2.5f;
                                }

                                // Aims one unit to the left of the enemy, measured in the bot's
                                // own frame, so the rider passes beside the enemy instead of into
                                // it.
                                angle_run = Quaternion.LookRotation((enemy.position + transform.TransformDirection(Vector3.left * 1f)) - transform.position).eulerAngles;

                                // && binds tighter than ||. Mode 1 always runs, while mode 0 runs
                                // only while farther than reach + 0.5 and then stops and turns to
                                // face the enemy below.
                                if (horse_doing == 1 || horse_doing == 0 && distance > script_man.weapon_current.info.info[1] + 0.5f)
                                {
                                    script_man.Run(script_man.transform.TransformDirection(direction), direction, angle_run.y, true);
                                }
                                else if (horse_doing == 2)
                                {
                                    script_man.Run(script_man.transform.TransformDirection(direction), direction, angle.y + 180f, true);
                                }
                            }

                            // Manoeuvres are re-rolled only within max_distance: 10 units on foot
                            // and 20 mounted.
                            if (distance < max_distance)
                            {
                                dir_timer += Time.deltaTime;

                                if (dir_timer > dir_timer_max)
                                {
                                    // rnd is 0–5. Mounted: 0–1 gives mode 0 (1/3), 2–4 gives mode
                                    // 2 when angle_diff > 80 and otherwise mode 1, and 5 gives
                                    // mode 1. On foot: 0 stands (1/6), 1–2 strafes backward with z
                                    // in [-1, -0.5] (1/3), and 3–5 strafes forward (1/2).
                                    int rnd = UnityEngine.Random.Range(0, 6);
                                    if (script_man.horse)
                                    {
                                        if (rnd <= 1)
                                        {
                                            horse_doing = 0;
                                        }
                                        else if (rnd > 1 && rnd <= 4 && angle_diff > 80f)
                                        {
                                            horse_doing = 2;
                                        }
                                        else
                                        {
                                            horse_doing = 1;
                                        }
                                    }
                                    else
                                    {
                                        if (rnd == 0)
                                        {
                                            direction_temp = Vector3.zero;
                                        }
                                        else if (rnd >= 1 && rnd < 3)
                                        {
                                            direction_temp = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, -0.5f));
                                        }
                                        else if (rnd >= 3)
                                        {
                                            direction_temp = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(0.5f, 1f));
                                        }
                                    }

                                    dir_timer = 0f;
                                    dir_timer_max = UnityEngine.Random.Range(5f, 10f);
                                }
                            }
                            else
                            {
                                // Beyond max_distance the bot heads straight in and rides past
                                // again.
                                direction_temp = Vector3.forward;
                                horse_doing = 1;
                            }

                            // Reach threshold: with info[1] = 1 and vel = 0 it is 2.5 units. Foot
                            // soldiers farther away run at the enemy.
                            if (distance > script_man.weapon_current.info.info[1] + 1.5f + vel)
                            {
                                if (!script_man.horse)
                                {
                                    // While hit_man is set, the bot starts running again only once
                                    // it has nearly stopped (speed < 0.1). FindTarget clears
                                    // hit_man every 5 s.
                                    if (!hit_man || rigid_body.velocity.magnitude < 0.1f)
                                    {
                                        script_man.Run(script_man.transform.TransformDirection(direction), direction, angle.y, true);
                                    }
                                }

                                fight = false;
                            }
                            else
                            {
                                // Staying in this state stops FindEnemy from raising the shield.
                                fight = true;

                                // Foot soldiers closer than reach + 0.5 back off at half speed.
                                // With info[1] = 1 this makes them hold a band between 1.5 and 2.5
                                // units.
                                if (!script_man.horse && distance < script_man.weapon_current.info.info[1] + 0.5f)
                                {
                                    script_man.Run(script_man.transform.TransformDirection(Vector3.back * 0.5f), Vector3.back * 0.5f, angle.y, true);
                                }
                                else
                                {
                                    // Foot soldiers always turn to the enemy. Riders turn only in
                                    // mode 0; in other modes the Run calls above do the steering.
                                    if (!script_man.horse || (script_man.horse && horse_doing == 0))
                                    {
                                        script_man.RotateTo(angle.y);
                                    }

                                    kick_timer += Time.deltaTime;

                                    if (script_man.horse)
                                    {
                                        // Riders skip the cooldown, so every frame they face the
                                        // enemy within 45° they attack.
                                        kick_timer = kick_timer_max + 1f;
                                    }

                                    if (angle_diff < 45f && kick_timer > kick_timer_max)
                                    {
                                        // With knight_spear set, no Kick is issued, but the
                                        // cooldown still resets.
                                        if (!script_man.knight_spear)
                                        {
                                            script_man.Kick();
                                        }
                                        kick_timer = 0f;

                                        // Level 10 gives next = 1.5, so the next cooldown is
                                        // random between 0.75 and 1.5 s. Level 25 or higher gives
                                        // 0, which means an attack on each eligible frame.
                                        var next = Mathf.Clamp(2.5f - (script_man.level * 0.1f), 0f, 2.5f);
                                        kick_timer_max = UnityEngine.Random.Range(next / 2, next);
                                    }
                                }
                            }
                        }
                    }
                    else if (script_man.weapon_current.type == 1)
                    {
                        float height = enemy.position.y - transform.position.y;
                        // Aim-point lift for ranged weapons: the lift grows with distance squared,
                        // so at 30 units it is 900/870, about 1.03 units above the 1.5 base. It is
                        // stretched when the target is more than 15 units higher and shrunk when
                        // it is more than 5 units lower.
                        float delta_distance = distance * distance / 870f;
                        // A target 41 units higher multiplies the lift by 1.1, and one 45 units
                        // lower divides it by 1.1.
                        if (height > 15f)
                        {
                            delta_distance *= (1f + Mathf.Abs(height) / 410f);
                        }
                        else if (height < -5f)
                        {
                            delta_distance /= (1f + Mathf.Abs(height) / 450f);
                        }

                        // Stored on the man script as the aim point.
                        script_man.target_position = enemy.position + new Vector3(0f, 1.5f + delta_distance, 0f);

                        if (script_man.horse)
                        {
                            if (horse_doing == 2)
                            {
                                script_man.Run(direction, direction, angle.y, true);
                            }
                            else if (horse_doing == 3)
                            {
                                script_man.Run(direction, direction, (angle.y + 90f), true);
                            }
                            else if (horse_doing == 4)
                            {
                                script_man.Run(direction, direction, (angle.y - 90f), true);
                            }
                            else if (horse_doing == 5)
                            {
                                script_man.Run(direction, direction, (angle.y + 45f), true);
                            }
                            else if (horse_doing == 6)
                            {
                                script_man.Run(direction, direction, (angle.y - 45f), true);
                            }

                            // This re-roll runs at any distance, unlike the melee one. Range(0, 7)
                            // gives modes 0–6 with equal chance.
                            dir_timer += Time.deltaTime;

                            if (dir_timer > dir_timer_max)
                            {
                                horse_doing = UnityEngine.Random.Range(0, 7);
                                dir_timer = 0f;
                                dir_timer_max = UnityEngine.Random.Range(5f, 10f);
                            }
                        }
                        else
                        {
                            script_man.RotateTo(angle.y);
                        }

                        // Pitch and relative yaw toward the enemy, both passed as signed angles.
                        script_man.RotateVer(Functions.AngleSingle180(angle.x), Functions.AngleSingle180(angle.y - transform.eulerAngles.y));
                        // The ranged branch calls Kick every frame and keeps no timer here.
                        script_man.Kick();
                    }
                }
            }
            else if (target)
            {
                // A tracked live man updates the destination each frame. A dead or non-man target
                // is dropped unless it is the game's target point.
                if (target_enemy)
                {
                    if (script_man_target && !script_man_target.death)
                    {
                        target_position = target_enemy.position;
                    }
                    else if (target_enemy != script_game.target_point)
                    {
                        target_enemy = null;

                        // distance still holds the last value measured, so the bot halts in place
                        // only if it was already within 10 units. Otherwise it keeps walking to
                        // the old target_position.
                        if (distance < 10f)
                        {
                            target_position = transform.position;
                            target = false;
                        }
                    }
                }
                else if (squad_target)
                {
                    target_position = squad_target.position;
                }

                if (other_doing)
                {
                    // other_doing ignores height differences when measuring arrival.
                    distance = Vector3.Distance(new Vector3(target_position.x, 0f, target_position.z), new Vector3(transform.position.x, 0f, transform.position.z));
                }
                else
                {
                    distance = Vector3.Distance(target_position, transform.position);
                }

                var diff = target_position - transform.position;
                // Skips LookRotation on a zero vector when the bot is exactly on the target,
                // keeping the previous angle.
                if (diff != Vector3.zero)
                {
                    angle = Quaternion.LookRotation(diff).eulerAngles;
                }

                if (distance > stop_distance)
                {
                    // Defence units always travel with a 1-unit arrival radius.
                    if (tactic_defence)
                    {
                        stop_distance = 1f;
                    }

                    // Path corners are followed only with an agent and no squad marker; a squad
                    // marker is walked to directly.
                    if (script_nma && !squad_target)
                    {
                        // With no path, or a path of one corner, this branch issues no movement
                        // until FindTarget replans.
                        if (path != null && path.corners.Length > 1)
                        {
                            nma_timer += Time.deltaTime;

                            // Keeps point a valid corner index.
                            if (point >= path.corners.Length)
                            {
                                point = path.corners.Length - 1;
                            }

                            float delta_distance = Vector3.Distance(path.corners[point], transform.position);
                            Vector3 delta_direction = path.corners[point] - transform.position;
                            Vector3 delta_angle = Quaternion.LookRotation(delta_direction).eulerAngles;

                            // Reaching within 1 unit of a corner advances to the next one, and no
                            // Run is issued on that frame. At the last corner point stays put and
                            // the bot waits there.
                            if (delta_distance < 1f)
                            {
                                if (point < (path.corners.Length - 1))
                                {
                                    point = point + 1;
                                }
                            }
                            else
                            {
                                script_man.Run(script_man.transform.TransformDirection(Vector3.forward), Vector3.forward, delta_angle.y, true);
                            }
                        }
                    }
                    else
                    {
                        // Riders turn in place until within 5° of the target heading, then ride
                        // straight.
                        if (script_man.horse)
                        {
                            if (Functions.AngleSingle180Abs(angle.y - transform.eulerAngles.y) < 5f)
                            {
                                script_man.Run(script_man.transform.TransformDirection(Vector3.forward), Vector3.forward, angle.y, true);
                            }
                            else
                            {
                                script_man.RotateTo(angle.y);
                            }
                        }
                        else
                        {
                            script_man.Run(script_man.transform.TransformDirection(Vector3.forward), Vector3.forward, angle.y, true);
                        }
                    }
                }
                else
                {
                    // Arrived. Squad members match the marker's yaw and creep in without the run
                    // flag until within half the stop distance, for example 0.5 when stop_distance
                    // is 1.
                    if (squad_target)
                    {
                        if (Functions.AngleSingle180Abs(transform.eulerAngles.y - squad_target.eulerAngles.y) > 5f)
                        {
                            script_man.RotateTo(squad_target.eulerAngles.y);
                        }

                        if (distance > stop_distance / 2f)
                        {
                            script_man.Run(diff.normalized, diff.normalized, angle.y, false);
                        }
                    }
                    else if (tactic_defence)
                    {
                        if (!other_doing)
                        {
                            stop_distance = 1f;
                        }

                        if (Functions.AngleSingle180Abs(transform.eulerAngles.y - defence_angle) > 5f)
                        {
                            // The bot turns to its defence yaw only once it has nearly stopped
                            // (speed < 0.5).
                            if (rigid_body.velocity.magnitude < 0.5f)
                            {
                                script_man.RotateTo(defence_angle);
                            }
                        }
                    }
                }
            }

            // For the side other than tactic_team, castle defence ends once sc_fight allows
            // attacks. From then on FindTarget chooses enemies for these units.
            if (castle && tactic_defence && tactic_team != script_man.team)
            {
                if (script_fight.can_attack)
                {
                    tactic_defence = false;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision _collision)
    {

    }

    private void OnCollisionExit(Collision _collision)
    {

    }

    private void FindTarget()
    {
        // Reschedules itself first, so the 5 s loop repeats for the life of the object.
        Invoke("FindTarget", 5f);

        hit_man = false;

        // Keeps an existing target, refreshing its position. Otherwise it picks a random enemy
        // unit, not the nearest. As a last choice it heads to the game's target point with ±5
        // units of scatter.
        if (!other_doing && !tactic_defence)
        {
            if (target_enemy)
            {
                target_position = target_enemy.position;
            }
            else if (script_game.team_units[script_man.team_enemy]._transform.Count > 0)
            {
                // Integer Random.Range excludes the upper bound, so any index in the list can be
                // chosen.
                target_enemy = script_game.team_units[script_man.team_enemy]._transform[UnityEngine.Random.Range(0, script_game.team_units[script_man.team_enemy]._transform.Count)];
                if (target_enemy)
                {
                    script_man_target = target_enemy.GetComponent<sc_man_new>();
                    target_position = target_enemy.position;

                    // In open field away from close battle, the bot heads to a point up to 10
                    // units off on each axis and counts as arrived within 10 units, so approaches
                    // spread out until FindEnemy finds someone in range.
                    if (!castle && !script_fight.near_battle)
                    {
                        stop_distance = 10f;
                        target_position = target_position + new Vector3(UnityEngine.Random.Range(-10f, 10f), 0f, UnityEngine.Random.Range(-10f, 10f));
                    }

                    target = true;
                }
            }
            else if (script_game.target_point)
            {
                target_enemy = script_game.target_point;
                target_position = target_enemy.position + new Vector3(UnityEngine.Random.Range(-5f, 5f), 0f, UnityEngine.Random.Range(-5f, 5f));
                target = true;
            }
        }

        // Defenders always keep a destination, so the walking branch holds them at their slot.
        if (tactic_defence && !other_doing)
        {
            target = true;
        }

        if (script_nma)
        {
            // The path is rebuilt on every call, so it follows target_position as it stood at this
            // moment and is refreshed every 5 s.
            if (target)
            {
                GoNMA();
            }
        }
    }

    private void TacticDefence()
    {
        // Units of tactic_team are teleported to the next sword or archer slot. The other side
        // only receives the next attack slot as a destination. The slot counters live on sc_fight
        // and are shared by every bot, so each call takes the next slot in turn.
        if (script_man.team == tactic_team)
        {
            if (script_man.weapon_current.type == 0)
            {
                target_position = script_fight.points_sworder[script_fight.sworder_num];
                transform.position = target_position;
                script_fight.sworder_num += 1;
            }
            else
            {
                target_position = script_fight.points_archer[script_fight.archer_num];
                transform.position = target_position;
                script_fight.archer_num += 1;
            }

            defence_angle = -90f;
        }
        else
        {
            target_position = script_fight.points_attack[script_fight.attack_num];
            script_fight.attack_num += 1;

            defence_angle = 90f;
        }
    }

    private void GoNMA()
    {
        path = new NavMeshPath();
        // The agent never moves itself because updatePosition is off, so it is warped onto the
        // body before planning from the current position. point restarts at the first corner.
        script_nma.Warp(transform.position);
        script_nma.CalculatePath(target_position, path);
        point = 0;
    }

    private void FindEnemy()
    {
        // Without sc_fight it returns before rescheduling, which stops the search loop for good.
        if (!script_fight)
        {
            return;
        }

        Invoke("FindEnemy", UnityEngine.Random.Range(2f, 3f));

        // Type 0 units raise a shield whenever they are not fighting and shield_index is 0.
        if (!fight && script_man.weapon_current.type == 0 && script_man.shield_index == 0)
        {
            script_man.Shield(1);
        }

        if (castle || (script_fight && script_fight.near_battle))
        {
            // In castle or close-battle setups, the side other than tactic_team drops an enemy
            // that was over 10 units away at the last measure, and skips searching this cycle.
            if (!tactic_defence && script_man.team != tactic_team && enemy)
            {
                if (distance > 10f)
                {
                    enemy = null;
                    return;
                }
            }
        }

        RaycastHit _hit;
        Transform _enemy = null;
        Transform dest = null;
        float _distance = 0f;
        // Search radius: 20 by default and 10 in close setups. Type 1 weapons override both with
        // 30 + accuracy, so accuracy 15 gives 45.
        float _dist = 20f;

        if (other_doing || castle || script_fight.near_battle)
        {
            _dist = 10f;
        }

        if (script_man.weapon_current.type == 1)
        {
            _dist = 30 + script_man.unit.accuracy;
        }

        enemy = null;
        // Nearest visible enemy: each accepted candidate shrinks _dist to its own distance, so
        // later ones must be closer. The line runs from 2 units above the bot to 1.5 above the
        // enemy and counts only when the first thing it hits has the enemy as its root. Anything
        // in between blocks the choice.
        for (int i = 0; i < script_game.team_units[script_man.team_enemy]._transform.Count; i++)
        {
            _enemy = script_game.team_units[script_man.team_enemy]._transform[i];
            if (_enemy && _enemy != transform)
            {
                var enemy_man = _enemy.GetComponent<sc_man_new>();

                if (enemy_man && !enemy_man.death && enemy_man.team != script_man.team)
                {
                    _distance = Vector3.Distance(_enemy.position, transform.position);
                    if (_distance < _dist)
                    {
                        bool ray = Physics.Linecast(transform.position + new Vector3(0f, 2f, 0f), _enemy.position + new Vector3(0f, 1.5f, 0f), out _hit);

                        if (ray)
                        {
                            if (_hit.transform.root == _enemy)
                            {
                                _dist = _distance;
                                dest = _enemy;
                            }
                        }
                    }
                }
            }
        }

        if (script_fight.castle && dest)
        {
            // In castle battles a found enemy is discarded one time in five.
            int rnd = UnityEngine.Random.Range(0, 5);
            if (rnd == 0)
            {
                dest = null;
            }
        }

        // A new man target is passed to the man script, resets arrow to 0 and clears any siege
        // target.
        if (dest)
        {
            enemy = dest;
            script_man_enemy = dest.GetComponent<sc_man_new>();
            script_man.Enemy(script_man_enemy);
            script_man.arrow = 0;
            script_siege = null;
        }
        else if (script_man.weapon_current.type == 1)
        {
            FindSiege();
        }
    }

    private void FindSiege()
    {
        RaycastHit _hit;
        Transform _enemy = null;
        Transform dest = null;
        float _distance = 0f;
        float _dist = 90f;

        // A current siege is kept, with arrow set to 2, while it is within 90 units and still in
        // line of sight.
        if (script_siege)
        {
            enemy = script_siege.transform;
            _distance = Vector3.Distance(enemy.position, transform.position);
            if (_distance < _dist)
            {
                bool ray = Physics.Linecast(transform.position + new Vector3(0f, 1.5f, 0f), enemy.position + new Vector3(0f, 1f, 0f), out _hit);

                if (ray)
                {
                    if (_hit.transform.root == enemy)
                    {
                        script_man.arrow = 2;
                        return;
                    }
                }
            }
        }

        // Otherwise it picks the nearest visible enemy siege that is not a tower, within 90 units,
        // using the same shrinking-radius line test as FindEnemy.
        enemy = null;

        for (int i = 0; i < script_game.team_siege[script_man.team_enemy]._transform.Count; i++)
        {
            _enemy = script_game.team_siege[script_man.team_enemy]._transform[i];
            var enemy_siege = _enemy ? _enemy.GetComponent<sc_siege>() : null;

            if (_enemy && enemy_siege && !enemy_siege.tower)
            {
                _distance = Vector3.Distance(_enemy.position, transform.position);
                if (_distance < _dist)
                {
                    bool ray = Physics.Linecast(transform.position + new Vector3(0f, 1.5f, 0f), _enemy.position + new Vector3(0f, 1f, 0f), out _hit);

                    if (ray)
                    {
                        if (_hit.transform.root == _enemy)
                        {
                            _dist = _distance;
                            dest = _enemy;
                        }
                    }
                }
            }
        }

        // On success the man target is cleared, so only the siege drives the ranged branch of
        // Update.
        if (dest)
        {
            enemy = dest;
            script_siege = dest.GetComponent<sc_siege>();
            script_man.arrow = 2;
            script_man_enemy = null;
        }
    }
}
