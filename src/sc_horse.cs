/*
 * Simulates a horse's movement, sounds, health and death. A caller sets the desired throttle
 * through SetThrottle. Update eases the actual throttle toward it, turns z into forward velocity
 * and x into a yaw turn, leans the body, and drives animator parameters and sounds. InCamera
 * re-checks every 3 s whether the camera is within 20 units, which gates all sounds. Damage
 * reports hits to the game's damage lists and calls Death. Death informs the rider, removes
 * physics, disables this script and schedules InCamera50, which destroys the horse once the camera
 * is more than 50 units away.
 */
using UnityEngine;

public class sc_horse : MonoBehaviour
{
    public int team;
    public int health = 500;
    public int health_max = 500;
    public float speed = 50f;
    /// <summary>
    /// Scales both the throttle easing rate and the turning rate.
    /// </summary>
    public float quckly = 10f;

    [SerializeField]
    private Transform collider_;
    [SerializeField]
    private Transform body;

    [SerializeField]
    private AudioClip[] sound_idle;
    [SerializeField]
    private ClassAudioClip[] sound_walk;

    public Transform bone;
    public Transform spear_pont;

    public sc_game script_game;
    public sc_man_new script_man;

    private Animator animator;

    private Vector3 throttle;
    private Vector3 throttle_temp;

    private bool in_camera;

    private bool death;

    private float sound_timer;

    private float idle_timer;
    private float idle_timer_max;

    [SerializeField]
    private float velocity;

    [SerializeField]
    private int sound_num;

    private void Start()
    {
        if (GameObject.Find("Game") && !script_game)
        {
            script_game = GameObject.Find("Game").GetComponent<sc_game>();
        }

        animator = body.GetComponent<Animator>();
        idle_timer_max = UnityEngine.Random.Range(1f, 3f);

        health = health_max;

        InCamera();
    }

    private void Update()
    {
        if (!death && !script_game.pause)
        {
            velocity = GetComponent<Rigidbody>().velocity.magnitude;

            // Easing rate quckly·0.1 per second, which is 1·deltaTime at the default of 10.
            throttle = Vector3.Lerp(throttle, throttle_temp, quckly * 0.1f * Time.deltaTime);

            // Full forward throttle gives speed·0.1 units per second, 5 at the default of 50.
            var v = transform.TransformDirection(Vector3.forward * throttle.z * (speed * 0.1f));
            // Horizontal velocity is replaced outright. Vertical velocity loses a tenth of the
            // horizontal speed each frame, so moving at 5 adds 0.5 of downward speed per frame.
            GetComponent<Rigidbody>().velocity = new Vector3(v.x, GetComponent<Rigidbody>().velocity.y - new Vector3(GetComponent<Rigidbody>().velocity.x, 0f, GetComponent<Rigidbody>().velocity.z).magnitude / 10f, v.z);

            // Turns at throttle.x · quckly · 5 degrees per second, 50 °/s at full steer with
            // defaults.
            transform.Rotate(new Vector3(0f, throttle.x, 0f) * quckly * 5f * Time.deltaTime);

            // Rolls the body into turns in proportion to steer and speed.
            body.localEulerAngles = Quaternion.Slerp(body.localRotation, Quaternion.Euler(0f, 180f, throttle.x * velocity * 2f), Time.deltaTime * 10f).eulerAngles;

            if (throttle.magnitude > 0.1f)
            {
                sound_timer += Time.deltaTime;

                // Step interval 1/(1 + 0.15·v), clamped to 0.4–1 s: 1 s standing, 0.625 s at v =
                // 4, 0.4 s from v = 10.
                if (sound_timer > Mathf.Clamp(1f / (1f + velocity * 0.15f), 0.4f, 1f))
                {
                    FootSteps();
                    sound_timer = 0f;
                }
            }
            else
            {
                idle_timer += Time.deltaTime;

                // Idle sounds play only near the camera; the timer keeps growing while the horse
                // is far away.
                if (idle_timer > idle_timer_max && in_camera)
                {
                    GetComponent<AudioSource>().clip = sound_idle[UnityEngine.Random.Range(0, sound_idle.Length)];
                    GetComponent<AudioSource>().Play();

                    idle_timer = 0f;
                    idle_timer_max = UnityEngine.Random.Range(3f, 10f);
                }
            }

            animator.SetFloat("throttle_hor", throttle.x, 0.15f, 1f * Time.deltaTime);
            animator.SetFloat("throttle_ver", Mathf.Clamp(velocity * 0.2f, -1f, 1f), 0.15f, 1f * Time.deltaTime);
        }
    }

    public void SetThrottle(Vector3 _throttle)
    {
        throttle_temp = _throttle;
        // When reversing, z is limited to -0.3, steering is halved and mirrored, and y is dropped.
        if (throttle_temp.z < 0f)
        {
            throttle_temp = new Vector3(-throttle_temp.x / 2f, 0f, Mathf.Clamp(throttle_temp.z, -0.3f, 1f));
        }
    }

    private void FootSteps()
    {
        if (!in_camera)
        {
            return;
        }

        // Speed tier: below about 3.33 gives 0, below about 6.67 gives 1, otherwise 2. This
        // selects one of the first three sound_walk sets.
        int vel = Mathf.Clamp((int)Mathf.Floor(velocity * 0.3f), 0, 2);
        GetComponent<AudioSource>().clip = sound_walk[vel].sound[UnityEngine.Random.Range(0, sound_walk[vel].sound.Count)];
        GetComponent<AudioSource>().Play();

        sound_num = vel;
    }

    private void InCamera()
    {
        Invoke("InCamera", 3f);

        if (!script_game)
        {
            return;
        }

        float dist = Vector3.Distance(script_game._camera.position, transform.position);

        if (dist < 20f)
        {
            in_camera = true;
        }
        else
        {
            in_camera = false;
        }
    }

    private void InCamera50()
    {
        Invoke("InCamera50", 3f);

        float dist = Vector3.Distance(script_game._camera.position, transform.position);

        if (dist > 50f)
        {
            Destroy(gameObject);
        }
    }

    public void ManDeath()
    {
        // Team 2 marks the horse as riderless; after 5 seconds it is made to run forward.
        team = 2;
        // With the rider cleared, sounds keep playing but Damage stops reporting on the rider's
        // behalf.
        script_man = null;
        Invoke("InCamera50", 3f);
        Invoke("ResetThrottle", 5f);
    }

    public void ResetThrottle()
    {
        SetThrottle(Vector3.forward);
    }

    public void Damage(float _damage, int _material = 1, sc_man_new _killer = null)
    {
        // Damage is truncated to whole points, so 12.9 removes 12.
        health -= (int)_damage;

        AudioSource.PlayClipAtPoint(script_game.sound_damage[_material].sound[UnityEngine.Random.Range(0, script_game.sound_damage[_material].sound.Count)], transform.position);

        // The death guard makes only the first lethal hit run Death.
        if (health <= 0 && !death)
        {
            if (script_man && script_man.player)
            {
                // 100 / (health_max / damage) equals 100·damage / health_max. With 500 max health,
                // 60 damage shows "12%". Code 5 marks the killing hit and code 4 any other hit.
                // Hits are reported only when the rider or the killer is the player.
                script_game.damage_player.AddElement(5, Mathf.Ceil(100f / (health_max / _damage)) + "%");
            }
            else if (_killer && _killer.player)
            {
                script_game.damage_enemy.AddElement(5, Mathf.Ceil(100f / (health_max / _damage)) + "%");
            }

            Death();
        }
        else
        {
            if (script_man && script_man.player)
            {
                script_game.damage_player.AddElement(4, Mathf.Ceil(100f / (health_max / _damage)) + "%");
            }
            else if (_killer && _killer.player)
            {
                script_game.damage_enemy.AddElement(4, Mathf.Ceil(100f / (health_max / _damage)) + "%");
            }
        }
    }

    public void Death()
    {
        GetComponent<AudioSource>().clip = script_game.sound_horse_death[UnityEngine.Random.Range(0, script_game.sound_horse_death.Length)];
        GetComponent<AudioSource>().Play();

        if (script_man)
        {
            script_man.HorseDeath();
        }

        Invoke("InCamera50", 3f);

        // The death animation is chosen from the last speed measured: 1 below 1 unit/s, otherwise
        // 2.
        if (velocity < 1f)
        {
            animator.SetInteger("death", 1);
        }
        else
        {
            animator.SetInteger("death", 2);
        }

        // Removes the body's physics and both its own collider and the separate collider_ child.
        Destroy(GetComponent<Rigidbody>());
        Destroy(GetComponent<Collider>());
        Destroy(collider_.gameObject);

        script_man = null;
        this.enabled = false;

        death = true;
    }
}
