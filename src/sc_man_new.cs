using UnityEngine;

/// <summary>
/// Body of a man, soldier or townsperson: runs on foot or drives its horse, turns, aims, strikes
/// with the current weapon, raises its shield, takes damage and dies. A bot script drives it.
/// </summary>
public class sc_man_new : MonoBehaviour
{
    public bool player;
    public int team;
    public int team_enemy;
    public int clan;
    public int type;
    public int level;
    public float speed = 1f;
    public int health = 100;
    public int health_max = 100;
    public bool death;
    public bool horse;
    public sc_horse script_horse;
    public bool knight_spear;
    public ClassUnit unit;
    public ClassWeapon weapon_current;
    public Vector3 target_position;
    public int shield_index;
    public int arrow;
    public float angle_ver;
    public float angle_hor;

    // Units a second on foot at speed 1, and degrees a second of turning on foot.
    private float run_speed = 3f;
    private float rotate_speed = 360f;
    private bool run;
    private float kick_time;
    private sc_man_new script_man_enemy;
    private Rigidbody rigid_body;

    private void Start()
    {
        rigid_body = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (death)
        {
            return;
        }

        // A rider sits on the horse's bone and faces as the horse does; it is not made a child of
        // the horse, so its transform.root stays its own.
        if (horse)
        {
            transform.position = script_horse.bone.position;
            transform.rotation = script_horse.transform.rotation;
        }

        // A man that no Run drove since the last frame stops.
        if (!run)
        {
            if (horse)
            {
                script_horse.SetThrottle(Vector3.zero);
            }
            else
            {
                rigid_body.velocity = new Vector3(0f, rigid_body.velocity.y, 0f);
            }
        }
        run = false;
    }

    /// <summary>
    /// On foot moves along _direction at its speed and, when _rotate, turns toward _angle; mounted
    /// drives the horse: turn from the angle difference, forward from _direction_local.z.
    /// </summary>
    public void Run(Vector3 _direction, Vector3 _direction_local, float _angle, bool _rotate)
    {
        run = true;

        if (horse)
        {
            script_horse.SetThrottle(new Vector3(_rotate ? HorseTurn(_angle) : 0f, 0f, _direction_local.z));
            return;
        }

        rigid_body.velocity = new Vector3(_direction.x * run_speed * speed, rigid_body.velocity.y, _direction.z * run_speed * speed);

        if (_rotate)
        {
            RotateTo(_angle);
        }
    }

    public void RotateTo(float _angle)
    {
        if (horse)
        {
            run = true;
            script_horse.SetThrottle(new Vector3(HorseTurn(_angle), 0f, 0f));
        }
        else
        {
            float step = rotate_speed * Time.deltaTime;
            transform.Rotate(new Vector3(0f, Mathf.Clamp(Functions.AngleSingle180(_angle - transform.eulerAngles.y), -step, step), 0f));
        }
    }

    // Full turn throttle from 45 degrees off the angle.
    private float HorseTurn(float _angle)
    {
        return Mathf.Clamp(Functions.AngleSingle180(_angle - transform.eulerAngles.y) / 45f, -1f, 1f);
    }

    public void RotateVer(float _ver, float _hor)
    {
        angle_ver = _ver;
        angle_hor = _hor;
    }

    /// <summary>
    /// One strike or shot, no sooner than info[2] seconds after the last; it lowers the shield and
    /// damages the enemy if alive and within reach info[1] of this body.
    /// </summary>
    public void Kick()
    {
        if (Time.time < kick_time)
        {
            return;
        }

        kick_time = Time.time + weapon_current.info.info[2];
        Shield(0);

        if (!script_man_enemy || script_man_enemy.death)
        {
            return;
        }

        // Reach counts from the edge of one body to the edge of the other.
        float gap = Vector3.Distance(script_man_enemy.transform.position, transform.position) - GetComponent<Collider>().radius - script_man_enemy.GetComponent<Collider>().radius;
        if (gap <= weapon_current.info.info[1])
        {
            script_man_enemy.Damage(weapon_current.info.info[0], this);
        }
    }

    public void Shield(int _index)
    {
        shield_index = _index;
    }

    public void Enemy(sc_man_new _man)
    {
        script_man_enemy = _man;
    }

    public void Damage(float _damage, sc_man_new _killer)
    {
        health -= (int)_damage;

        if (health <= 0 && !death)
        {
            death = true;
            rigid_body.velocity = Vector3.zero;

            var script_bot = GetComponent<sc_bot_new>();
            if (script_bot)
            {
                script_bot.enabled = false;
            }

            if (horse && script_horse)
            {
                script_horse.ManDeath();
            }
        }
    }

    /// <summary>
    /// The horse died: the man gets down where it lies and goes on foot.
    /// </summary>
    public void HorseDeath()
    {
        transform.position = script_horse.transform.position;
        horse = false;
        script_horse = null;
    }
}
