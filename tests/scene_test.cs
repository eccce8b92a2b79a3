using UnityEngine;
using Xunit;

// The scene is the host's one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its own scene on a cleared host, with the example's builders.
/// </summary>
public abstract class scene_test
{
    protected sc_game script_game;
    protected ClassWeapon sword = example_scene.Weapon(0, 20f, 1.5f, 0.5f);
    protected ClassWeapon bow = example_scene.Weapon(1, 10f, 40f, 2f);

    protected scene_test()
    {
        Host.Clear();
        UnityEngine.Random.InitState(3);
        script_game = example_scene.Game(new Vector3(0f, 5f, 0f));
    }

    protected sc_man_new Soldier(string _name, int _team, Vector3 _position, ClassWeapon _weapon)
    {
        return example_scene.Soldier(script_game, _name, _team, _position, _weapon).GetComponent<sc_man_new>();
    }

    // A man of team 1 with no bot, listed among the team's units.
    protected sc_man_new Enemy(Vector3 _position)
    {
        var script_man = example_scene.Body("enemy", _position);
        script_man.team = 1;
        script_man.weapon_current = sword;
        script_game.team_units[1]._transform.Add(script_man.transform);
        return script_man;
    }

    // Something that blocks sight.
    protected static void Wall(Vector3 _position)
    {
        var collider = new GameObject("wall").AddComponent<Collider>();
        collider.transform.position = _position;
        collider.radius = 2f;
    }

    protected static float Distance(Component _a, Component _b)
    {
        return Vector3.Distance(_a.transform.position, _b.transform.position);
    }
}
