/*
 * Tests one rider on one horse, built fresh for each test by the constructor. Ride stands in for a
 * bot by calling the rider's Run every frame, and it counts sounds by clearing the horse's clip
 * before each frame. The tests then read the horse's velocity, yaw, the body animator's values,
 * the damage feeds and whether the horse's objects still exist, moving the camera to switch sound
 * and removal on or off.
 */
using UnityEngine;
using Xunit;

public class horse_tests : scene_test
{
    private sc_man_new rider;
    private sc_horse script_horse;
    private AudioSource audio;
    private string last_sound;

    public horse_tests()
    {
        rider = example_scene.Body("rider", Vector3.zero);
        script_horse = example_scene.Horse("horse", rider);
        audio = script_horse.GetComponent<AudioSource>();
    }

    // The rider drives the horse as a bot does, every frame; returns the frames with a new sound.
    private int Ride(Vector3 _direction_local, float _angle, float _seconds)
    {
        int sounds = 0;
        // Frames are counted at 0.02 s each, so 6 seconds gives 300 calls and 1.5 gives 75.
        for (int frame = 0; frame < _seconds / 0.02f; frame++)
        {
            rider.Run(_direction_local, _direction_local, _angle, true);
            // Clearing the clip first means any clip found after the frame was set during it; the
            // bool test on the clip is false for null.
            audio.clip = null;
            Host.Frame();
            if (audio.clip)
            {
                sounds++;
                last_sound = audio.clip.name;
            }
        }
        return sounds;
    }

    /// <summary>
    /// Drops the vertical part so only ground speed is checked.
    /// </summary>
    private static Vector3 Flat(Vector3 _velocity) => new Vector3(_velocity.x, 0f, _velocity.z);

    [Fact]
    public void Riding_moves_turns_and_leans_the_horse_and_plays_steps_paced_by_speed()
    {
        int steps = Ride(Vector3.forward, 0f, 6f);
        float speed = Flat(script_horse.GetComponent<Rigidbody>().velocity).magnitude;
        Assert.InRange(speed, 4f, 5f);
        Assert.True(script_horse.transform.position.z > 10f);
        // Six to thirteen new sounds in 6 s is about one or two a second.
        Assert.InRange(steps, 6, 13);
        Assert.Equal("horse trot", last_sound);
        var animator = GameObject.Find("horse body").GetComponent<Animator>();
        Assert.InRange(animator.GetFloat("throttle_ver"), 0.8f, 1f);

        // Holding angle 90 for 1.5 s must swing the yaw into 10 to 90, lean the body to a positive
        // local z and give a positive throttle_hor.
        Ride(Vector3.forward, 90f, 1.5f);
        Assert.InRange(script_horse.transform.eulerAngles.y, 10f, 90f);
        Assert.InRange(GameObject.Find("horse body").transform.localEulerAngles.z, 1f, 90f);
        Assert.True(animator.GetFloat("throttle_hor") > 0f);
    }

    [Fact]
    public void Reversing_is_held_to_0_3_with_the_turn_halved_and_flipped()
    {
        // Asking for angle 90 while reversing must turn the yaw negative, between -90 and -5, the
        // opposite way to going forward.
        Ride(Vector3.back, 90f, 3f);
        Assert.InRange(Flat(script_horse.GetComponent<Rigidbody>().velocity).magnitude, 0.5f, 1.5f);
        Assert.True(script_horse.transform.position.z < 0f);
        Assert.InRange(Functions.AngleSingle180(script_horse.transform.eulerAngles.y), -90f, -5f);
    }

    [Fact]
    public void Sounds_play_only_while_the_camera_is_within_20_checked_every_3_seconds()
    {
        // With the camera 21 away, 5.8 s of standing then riding must give no sound.
        script_game._camera.position = new Vector3(0f, 0f, 21f);
        Assert.Equal(0, Ride(Vector3.zero, 0f, 2.9f) + Ride(Vector3.forward, 0f, 2.9f));
        script_game._camera.position = new Vector3(0f, 0f, 0f);
        // With the camera back at the origin, 13.2 s of standing must give some sound, the last
        // being idle.
        Assert.True(Ride(Vector3.zero, 0f, 3.2f) + Ride(Vector3.zero, 0f, 10f) > 0);
        Assert.Equal("horse idle", last_sound);
    }

    [Fact]
    public void Damage_sounds_the_material_and_feeds_the_percent_to_the_players_or_the_enemys_feed()
    {
        var player = example_scene.Body("player", new Vector3(5f, 0f, 0f));
        player.player = true;
        Host.Frame();
        // Health falls from 500 to 400, so the player's 100 is 20% of 500 and goes to the enemy
        // feed with icon 4.
        script_horse.Damage(100f, 2, player);
        Assert.Equal(400, script_horse.health);
        Assert.Equal("hit metal", GameObject.Find("One shot audio").GetComponent<AudioSource>().clip.name);
        Assert.Equal((4, "20%"), (script_game.damage_enemy.element[0].icon, script_game.damage_enemy.element[0].text));
        Assert.Empty(script_game.damage_player.element);

        // Damage with no attacker reaches the player feed only once the rider is the player: 33 of
        // 500 is 6.6%, shown as 7%.
        script_horse.Damage(33f, 1, null);
        Assert.Empty(script_game.damage_player.element);
        rider.player = true;
        script_horse.Damage(33f, 1, null);
        Assert.Equal("7%", script_game.damage_player.element[0].text);
        // 400 more shows 80% with icon 5, the amount over 500 rather than the 334 actually left,
        // and disables the script.
        script_horse.Damage(400f, 1, null);
        Assert.Equal((5, "80%"), (script_game.damage_player.element[1].icon, script_game.damage_player.element[1].text));
        Assert.False(script_horse.enabled);
    }

    [Fact]
    public void Death_puts_the_rider_on_foot_drops_the_physics_and_removes_the_body_once_the_camera_is_over_50_away()
    {
        // The still horse never moves, and its death value is 1 against 2 for the horse ridden
        // forward.
        var still = example_scene.Horse("still horse", example_scene.Body("other rider", new Vector3(5f, 0f, 0f)));
        Ride(Vector3.forward, 0f, 3f);
        script_horse.Damage(500f, 1, null);
        still.Damage(500f, 1, null);
        Assert.Equal("horse death", audio.clip.name);
        Assert.False(rider.horse);
        Assert.Equal(2, GameObject.Find("horse body").GetComponent<Animator>().GetInteger("death"));
        Assert.Equal(1, GameObject.Find("still horse body").GetComponent<Animator>().GetInteger("death"));
        // Find only returns active objects, so a false result means the horse collider object is
        // gone or inactive.
        Assert.Null(script_horse.GetComponent<Rigidbody>());
        Assert.Null(script_horse.GetComponent<Collider>());
        Assert.False(GameObject.Find("horse collider"));
        // The body keeps its place for 4 s while the camera is near; with the camera 70 away it
        // must be gone within 3.1 s.
        var position = script_horse.transform.position;
        Host.Run(4f);
        Assert.Equal(position, script_horse.transform.position);
        Assert.True(script_horse);

        script_game._camera.position = new Vector3(0f, 0f, 70f);
        Host.Run(3.1f);
        Assert.False(script_horse);
    }

    [Fact]
    public void A_riderless_horse_turns_team_2_runs_forward_after_5_seconds_and_goes_once_the_camera_is_far()
    {
        // A frame runs first; killing the rider then frees the horse to team 2 at once, and it
        // must stand still to 4.8 s and pass z 1 by 7.8 s.
        Host.Frame();
        rider.Damage(1000f, null);
        Assert.Equal(2, script_horse.team);
        Assert.Null(script_horse.script_man);
        Host.Run(4.8f);
        Assert.Equal(0f, script_horse.transform.position.z);
        Host.Run(3f);
        Assert.True(script_horse.transform.position.z > 1f);

        // The camera 60 away must remove the riderless horse within 3.1 s.
        script_game._camera.position = new Vector3(0f, 0f, -60f);
        Host.Run(3.1f);
        Assert.False(script_horse);
    }
}
