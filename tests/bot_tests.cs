/*
 * Checks the soldier bots end to end: each test places men, enemies, walls, horses or siege
 * machines through the shared scene helpers, advances the simulation with Host.Run for a span or
 * Host.Frame for one step, then asserts on positions, headings, health and the bot's own fields.
 * Several tests sample a value every frame and keep its extreme, so the assert judges the whole
 * run rather than its last frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class bot_tests : scene_test
{
    [Fact]
    public void Melee_soldiers_close_in_hold_strike_at_the_level_pace_and_the_loser_dies()
    {
        // Teams 0 and 1 start 8 apart on the z axis, both with swords, and by 2.1 s the first man
        // must show shield_index 1.
        var a = Soldier("a", 0, Vector3.zero, sword);
        var b = Soldier("b", 1, new Vector3(0f, 0f, 8f), sword);
        Host.Run(2.1f);
        Assert.Equal(1, a.shield_index);

        var hits = new List<float>();
        float hit_distance = 0f;
        // The 60 s cap ends a fight with no death, which then fails the asserts below instead of
        // looping forever.
        while (!a.death && !b.death && Time.time < 60f)
        {
            // Health is read before each frame, so a drop during that frame counts as one hit on
            // b, timed at the frame's end; hits on a are not recorded.
            int health = b.health;
            Host.Frame();
            if (b.health < health)
            {
                hits.Add(Time.time);
                // Only the first hit's distance is kept: once it is above 0 it is never
                // overwritten.
                hit_distance = hit_distance > 0f ? hit_distance : Distance(a, b);
            }
        }

        var loser = a.death ? a : b;
        var winner = a.death ? b : a;
        // The first blow must land with the men 1.9 to 3.1 apart.
        Assert.InRange(hit_distance, 1.5f + 0.4f, 1.5f + 1.6f);
        // Zip pairs each hit time with the next: hits at 3.0, 4.3 and 5.6 s give gaps 1.3 and 1.3,
        // and each gap must be at least 1.2 s.
        Assert.All(hits.Zip(hits.Skip(1), (first, next) => next - first), gap => Assert.True(gap >= 1.2f));
        // The health both lost, counted from 200, must be a multiple of 20: a at 100 and b at 40
        // give 60, which passes, while one extra loss of 15 would not.
        Assert.Equal(0, (200 - a.health - b.health) % 20);
        Assert.Equal(0, winner.shield_index);
        Assert.False(loser.GetComponent<sc_bot_new>().enabled);
        // The loser's position must match after 2 s more within Vector3's 1e-5 equality, so a dead
        // body may not drift.
        var position = loser.transform.position;
        Host.Run(2f);
        Assert.Equal(position, loser.transform.position);
    }

    [Fact]
    public void Archer_aims_above_the_enemy_turns_to_it_and_shoots_at_its_weapon_pace()
    {
        // The enemy at (20, 5, 20) lies at yaw 45 from the origin, since atan2(20, 20) is 45
        // degrees, and 90 health after 3.9 s means exactly one arrow of 10 so far.
        var archer = Soldier("archer", 0, Vector3.zero, bow);
        var enemy = Enemy(new Vector3(20f, 5f, 20f));
        Host.Run(3.9f);
        Assert.Equal(90, enemy.health);
        float distance = Distance(archer, enemy);
        // The aim point rises 1.5 plus distance squared over 870 above the enemy: from the origin
        // the distance squared is 400 + 25 + 400 = 825, a lift of about 1.5 + 0.95 = 2.45.
        Assert.Equal(enemy.transform.position + new Vector3(0f, 1.5f + distance * distance / 870f, 0f), archer.target_position);
        Assert.InRange(Functions.AngleSingle180Abs(archer.transform.eulerAngles.y - 45f), 0f, 1f);
        Assert.InRange(archer.angle_ver, -10.5f, -9.5f);
        // The second arrow must land between 3.9 and 4.5 s.
        Host.Run(0.6f);
        Assert.Equal(80, enemy.health);
    }

    [Fact]
    public void Archer_with_no_man_in_sight_keeps_the_nearest_visible_siege_machine_and_never_a_tower()
    {
        // The tower at 15 is the nearest machine but must not be picked, and the hidden ram at
        // about 36 has the wall at (-10, 1, 15) midway on its line from the origin, so the ram at
        // about 50 is the one chosen.
        var archer = Soldier("archer", 0, Vector3.zero, bow);
        var bot = archer.GetComponent<sc_bot_new>();
        example_scene.Siege(script_game, "tower", 1, new Vector3(0f, 0f, 15f), true);
        var hidden = example_scene.Siege(script_game, "hidden ram", 1, new Vector3(-20f, 0f, 30f), false);
        var ram = example_scene.Siege(script_game, "ram", 1, new Vector3(30f, 0f, 40f), false);
        Wall(new Vector3(-10f, 1f, 15f));
        Host.Run(2.5f);
        Assert.Equal(ram, bot.script_siege);
        Assert.Equal(2, archer.arrow);

        // The new ram at about 25.5 is nearer than the kept one, yet the choice must not change.
        var nearer = example_scene.Siege(script_game, "nearer ram", 1, new Vector3(5f, 0f, 25f), false);
        Host.Run(3f);
        Assert.Equal(ram, bot.script_siege);
        Object.Destroy(hidden.gameObject);
        // With the hidden ram gone and the kept ram pushed to about 104 away, the bot must switch
        // to the nearer ram.
        ram.transform.position = new Vector3(30f, 0f, 100f);
        Host.Run(3f);
        Assert.Equal(nearer, bot.script_siege);
    }

    [Fact]
    public void Rider_drives_its_horse_at_the_enemy_and_past_its_side_staying_on_it()
    {
        var rider = Soldier("rider", 0, Vector3.zero, sword);
        var horse = example_scene.Horse("horse", rider);
        var enemy = Enemy(new Vector3(0f, 0f, 18f));
        // Clamp(d, 0, nearest) keeps the smallest distance seen, while Clamp(x, turned, 180) and
        // Clamp(x, off_bone, 100) keep the largest, capped at 180 and 100.
        float nearest = 100f, turned = 0f, off_bone = 0f;
        for (int frame = 0; frame < 500; frame++)
        {
            Host.Frame();
            nearest = Mathf.Clamp(Distance(horse, enemy), 0f, nearest);
            turned = Mathf.Clamp(Functions.AngleSingle180Abs(horse.transform.eulerAngles.y), turned, 180f);
            off_bone = Mathf.Clamp(Vector3.Distance(rider.transform.position, horse.bone.position), off_bone, 100f);
        }
        // The horse must pass within 0.3 to 2.5 of the enemy, at some point face more than 90
        // degrees from yaw 0, and never carry the rider more than 0.2 from the bone.
        Assert.InRange(nearest, 0.3f, 2.5f);
        Assert.True(turned > 90f);
        Assert.True(off_bone < 0.2f);
        Assert.True(rider.horse);
        Assert.True(enemy.health < 100);
    }

    [Fact]
    public void Rider_rides_away_on_manoeuvre_2_and_a_mounted_archer_circles_on_manoeuvre_3()
    {
        var rider = Soldier("rider", 0, Vector3.zero, sword);
        var rider_bot = rider.GetComponent<sc_bot_new>();
        example_scene.Horse("horse", rider);
        var archer = Soldier("horse archer", 0, new Vector3(30f, 0f, 0f), bow);
        var archer_bot = archer.GetComponent<sc_bot_new>();
        example_scene.Horse("archer horse", archer);
        var enemy = Enemy(new Vector3(0f, 0f, 10f));
        Host.Run(2.1f);
        var archer_start = archer.transform.position;
        for (int frame = 0; frame < 400; frame++)
        {
            // Both manoeuvres are written before every frame, so anything the bots write to
            // horse_doing during a frame is overwritten before the next one.
            rider_bot.horse_doing = 2;
            archer_bot.horse_doing = 3;
            Host.Frame();
        }
        // The rider began 10 from the enemy and must end over 20 from it.
        Assert.True(Distance(rider, enemy) > 20f);
        Assert.True(Vector3.Distance(archer_start, archer.transform.position) > 5f);
        // to_enemy is the yaw of the bearing from the archer to the enemy; a heading 60 to 120
        // degrees clockwise of it means the archer moves side-on, with the enemy on its left.
        var to_enemy = Quaternion.LookRotation(enemy.transform.position - archer.transform.position).eulerAngles.y;
        Assert.InRange(Functions.AngleSingle180(archer.transform.eulerAngles.y - to_enemy), 60f, 120f);
        Assert.True(enemy.health < 100);
    }

    [Fact]
    public void With_no_enemy_in_sight_the_bot_marches_toward_a_random_enemy_and_stops_within_10()
    {
        // The wall at (0, 1, 36) stands between the man and the enemy 40 away, and as the only
        // enemy it is the only target a random pick can give.
        var man = Soldier("a", 0, Vector3.zero, sword);
        var enemy = Enemy(new Vector3(0f, 0f, 40f));
        Wall(new Vector3(0f, 1f, 36f));
        Host.Run(20f);
        Assert.Equal(enemy.transform, man.GetComponent<sc_bot_new>().target_enemy);
        // Stopping 9 to 10 short after marching about 30 must leave the enemy's health untouched.
        Assert.InRange(Distance(man, enemy), 9f, 10f);
        Assert.Equal(100, enemy.health);
    }

    [Fact]
    public void With_no_enemies_listed_the_bot_follows_the_navmesh_path_to_the_target_point()
    {
        // navmesh is on and no enemy is created, so the path is checked: two points, the last
        // exactly the target at (10, 0, 20).
        script_game.navmesh = true;
        script_game.target_point = new GameObject("target").transform;
        script_game.target_point.position = new Vector3(10f, 0f, 20f);
        var man = Soldier("a", 0, Vector3.zero, sword);
        Host.Run(20f);
        var bot = man.GetComponent<sc_bot_new>();
        Assert.Equal(2, bot.path_points.Length);
        Assert.Equal(script_game.target_point.position, bot.path_points[1]);
        // The target is about 22.4 from the start, and the man must end within 1.1 of it.
        Assert.InRange(Distance(man, script_game.target_point), 0f, 1.1f);
    }

    [Fact]
    public void Squad_member_walks_to_its_slot_creeps_in_and_takes_the_squad_facing()
    {
        var man = Soldier("a", 0, Vector3.zero, sword);
        var bot = man.GetComponent<sc_bot_new>();
        // The slot at (6, 0, 8) is 10 from the start and faces yaw 90; the bot's target flag is
        // set along with it.
        bot.squad_target = new GameObject("slot").transform;
        bot.squad_target.position = new Vector3(6f, 0f, 8f);
        bot.squad_target.eulerAngles = new Vector3(0f, 90f, 0f);
        bot.target = true;
        Host.Run(10f);
        Assert.InRange(Distance(man, bot.squad_target), 0f, 0.5f);
        Assert.InRange(Functions.AngleSingle180Abs(man.transform.eulerAngles.y - 90f), 0f, 5f);
    }

    [Fact]
    public void Defenders_take_their_posts_in_order_and_attackers_leave_theirs_once_the_castle_can_be_attacked()
    {
        var script_fight = script_game.GetComponent<sc_fight>();
        script_fight.castle = true;
        // Posts go out in creation order per weapon: the first swordsman gets points_sworder[0],
        // the archer the only archer post and the second swordsman points_sworder[1].
        script_fight.points_sworder = new[] { new Vector3(0f, 0f, 0f), new Vector3(3f, 0f, 0f) };
        script_fight.points_archer = new[] { new Vector3(0f, 0f, -3f) };
        script_fight.points_attack = new[] { new Vector3(0f, 0f, 40f) };
        var men = new[] {
            Soldier("defender", 0, new Vector3(10f, 0f, -10f), sword), Soldier("archer", 0, new Vector3(12f, 0f, -10f), bow),
            Soldier("defender 2", 0, new Vector3(14f, 0f, -10f), sword), Soldier("attacker", 1, new Vector3(0f, 0f, 50f), sword) };
        var bots = men.Select(m => m.GetComponent<sc_bot_new>()).ToArray();
        foreach (var bot in bots)
        {
            bot.tactic_defence = true;
            bot.castle = true;
        }
        Host.Run(1.1f);
        // Assert.Equal compares each pair with Vector3.Equals, which accepts gaps under 1e-5, so
        // after 1.1 s each defender must stand on its post, not near it.
        Assert.Equal(new[] { script_fight.points_sworder[0], script_fight.points_archer[0], script_fight.points_sworder[1] }, men.Take(3).Select(m => m.transform.position));

        Host.Run(12f);
        // Defenders face about -90, toward -x, while the attacker must stand within 1 of the
        // attack point facing about 90.
        Assert.All(men.Take(3), m => Assert.InRange(Functions.AngleSingle180(m.transform.eulerAngles.y), -95f, -85f));
        Assert.InRange(Vector3.Distance(men[3].transform.position, script_fight.points_attack[0]), 0f, 1f);
        Assert.InRange(men[3].transform.eulerAngles.y, 85f, 95f);
        // One frame after can_attack turns true, the attacker must drop tactic_defence while the
        // first defender keeps it.
        script_fight.can_attack = true;
        Host.Frame();
        Assert.False(bots[3].tactic_defence);
        Assert.True(bots[0].tactic_defence);
    }

    [Fact]
    public void A_riders_death_frees_its_horse_and_a_horses_death_puts_its_rider_on_foot_to_fight_on()
    {
        var rider_a = Soldier("a", 0, Vector3.zero, sword);
        var horse_a = example_scene.Horse("horse a", rider_a);
        var rider_b = Soldier("b", 0, new Vector3(20f, 0f, 0f), sword);
        var horse_b = example_scene.Horse("horse b", rider_b);
        var enemy = Enemy(new Vector3(20f, 0f, 12f));
        Host.Run(1f);
        // Killing rider a must turn its horse to team 2 and clear its script_man within the same
        // call.
        rider_a.Damage(100f, enemy);
        Assert.Equal(2, horse_a.team);
        Assert.Null(horse_a.script_man);

        // Horse b's death must dismount its rider at once; within 8 s the rider, 12 from the
        // enemy, must close to 1.5 to 3.1 and wound it.
        horse_b.Damage(500f, 1, enemy);
        Assert.False(rider_b.horse);
        Assert.Null(rider_b.script_horse);
        Host.Run(8f);
        Assert.True(enemy.health < 100);
        Assert.InRange(Distance(rider_b, enemy), 1.5f, 3.1f);
    }

    [Fact]
    public void FindEnemy_takes_the_nearest_enemy_that_is_in_sight()
    {
        // The enemy 10 ahead is nearest but blocked by the wall at (0, 1, 5); of the two in sight,
        // near at about 14.1 beats far at about 22.4, so only near loses 10.
        Soldier("archer", 0, Vector3.zero, bow);
        var hidden = Enemy(new Vector3(0f, 0f, 10f));
        var near = Enemy(new Vector3(10f, 0f, 10f));
        var far = Enemy(new Vector3(-20f, 0f, 10f));
        Wall(new Vector3(0f, 1f, 5f));
        Host.Run(2.5f);
        Assert.Equal(new[] { 100, 90, 100 }, new[] { hidden.health, near.health, far.health });
    }

    [Fact]
    public void Kick_strikes_no_sooner_than_its_interval_and_only_within_reach()
    {
        // The bodies start 3.6 apart, and a gets a sword, shield_index 1 and b as its enemy before
        // the first kick.
        var a = example_scene.Body("a", Vector3.zero);
        var b = example_scene.Body("b", new Vector3(0f, 0f, 3.6f));
        a.weapon_current = sword;
        a.Shield(1);
        a.Enemy(b);
        Host.Frame();
        // The first kick takes 20 and drops the shield to 0; the one right after is refused, and
        // after 1.1 s another takes b to 60.
        a.Kick();
        Assert.Equal(80, b.health);
        Assert.Equal(0, a.shield_index);
        a.Kick();
        Assert.Equal(80, b.health);
        Host.Run(1.1f);
        a.Kick();
        Assert.Equal(60, b.health);
        // With b moved to 3.8 from the origin, a kick must no longer land though the interval has
        // passed.
        b.transform.position = new Vector3(0f, 0f, 3.8f);
        Host.Run(1.1f);
        a.Kick();
        Assert.Equal(60, b.health);
    }

    [Fact]
    public void Angles_wrap_into_minus_180_to_180()
    {
        // Results lie in (-180, 180]: 190 - 360 = -170, -350 + 360 = 10, 540 - 360 = 180, and -180
        // maps to 180; the Abs form gives the size, so -190 becomes 170.
        Assert.Equal(-170f, Functions.AngleSingle180(190f));
        Assert.Equal(180f, Functions.AngleSingle180(-180f));
        Assert.Equal(180f, Functions.AngleSingle180(540f));
        Assert.Equal(10f, Functions.AngleSingle180(-350f));
        Assert.Equal(170f, Functions.AngleSingle180Abs(-190f));
    }
}
