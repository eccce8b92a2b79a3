/*
 * Static factories create game objects, add components and fill in the values a scene file would
 * hold, returning the script the caller needs. Game must come first: Soldier and Siege add
 * transforms to its per-team lists, and Windows hands its sc_info and sc_game to the dialog. Body
 * is the shared base of Soldier and Town, and Horse must follow the soldier it carries. Private
 * inspector fields are written by name through Host.Set, so a field name that does not exist
 * throws while the scene is built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the scene in code as Unity would load it: game objects, components and inspector values.
/// </summary>
public static class example_scene
{
    /// <summary>
    /// Wraps one clip, blank except for its name, in a single-clip set.
    /// </summary>
    private static ClassAudioClip Sounds(string _name)
    {
        return new ClassAudioClip { sound = new List<AudioClip> { new AudioClip { name = _name } } };
    }

    /// <summary>
    /// The "Game" object with two teams, blank placeholder sounds, damage feeds and a camera.
    /// </summary>
    public static sc_game Game(Vector3 _camera_position)
    {
        var game_object = new GameObject("Game");
        var script_game = game_object.AddComponent<sc_game>();
        // The player's money starts at 100, and the dialog window reads this same sc_info.
        game_object.AddComponent<sc_info>().money = 100;
        game_object.AddComponent<sc_fight>();
        // The index is the team number, and Soldier and Siege add to index _team, so only teams 0
        // and 1 fit.
        script_game.team_units = new[] { new ClassTransformList(), new ClassTransformList() };
        script_game.team_siege = new[] { new ClassTransformList(), new ClassTransformList() };
        script_game.sound_damage = new[] { Sounds("hit flesh"), Sounds("hit leather"), Sounds("hit metal") };
        script_game.sound_horse_death = new[] { new AudioClip { name = "horse death" } };
        // These are two separate feeds on one object, kept in fields because GetComponent would
        // give only one of them.
        script_game.damage_player = game_object.AddComponent<gui_damage>();
        script_game.damage_enemy = game_object.AddComponent<gui_damage>();
        script_game._camera = new GameObject("Camera").transform;
        script_game._camera.position = _camera_position;
        // With room for 2, AddSolder turns down a third recruit and returns false.
        script_game.solder_max = 2;
        return script_game;
    }

    public static ClassWeapon Weapon(int _type, float _damage, float _reach, float _interval)
    {
        // The order is the one ClassWeaponInfo reads: damage, reach, interval. The sword's 20,
        // 1.5, 0.5 means 20 damage each half second. Kick measures reach between body edges, so
        // two bodies of radius 1.1 hit with centres up to 1.5 + 2.2 = 3.7 apart.
        return new ClassWeapon { type = _type, info = new ClassWeaponInfo { info = new[] { _damage, _reach, _interval } } };
    }

    /// <summary>
    /// A man's body: a Rigidbody, a collider from the feet to over the head (so that a man's line of
    /// sight starts inside his own and passes it), and sc_man_new.
    /// </summary>
    public static sc_man_new Body(string _name, Vector3 _position)
    {
        var man_object = new GameObject(_name);
        man_object.transform.position = _position;
        man_object.AddComponent<Rigidbody>();
        var collider = man_object.AddComponent<Collider>();
        collider.center = new Vector3(0f, 1f, 0f);
        collider.radius = 1.1f;
        var script_man = man_object.AddComponent<sc_man_new>();
        // Every body, the player and the townsman too, gets the same price index 2 and accuracy 5.
        script_man.unit = new ClassUnit { price_index = 2, accuracy = 5f };
        return script_man;
    }

    /// <summary>
    /// A soldier bot of a team, listed in the game's team units.
    /// </summary>
    public static sc_bot_new Soldier(sc_game _game, string _name, int _team, Vector3 _position, ClassWeapon _weapon)
    {
        var script_man = Body(_name, _position);
        script_man.team = _team;
        script_man.team_enemy = 1 - _team;
        script_man.weapon_current = _weapon;
        var script_bot = script_man.gameObject.AddComponent<sc_bot_new>();
        script_bot.script_fight = _game.GetComponent<sc_fight>();
        _game.team_units[_team]._transform.Add(script_man.transform);
        return script_bot;
    }

    /// <summary>
    /// A horse under the rider, with its body, collider child and bone for the rider.
    /// </summary>
    public static sc_horse Horse(string _name, sc_man_new _rider)
    {
        var horse_object = new GameObject(_name);
        // The horse starts under the rider. From then on, the rider's Update moves the rider onto
        // the bone, not the horse onto the rider.
        horse_object.transform.position = _rider.transform.position;
        horse_object.AddComponent<Rigidbody>();
        horse_object.AddComponent<Collider>().center = new Vector3(0f, 1f, 0f);
        horse_object.AddComponent<AudioSource>();
        var parts = new[] { "body", "collider", "bone" }.Select(p => new GameObject(_name + " " + p).transform).ToArray();
        foreach (var part in parts)
        {
            // The parent is set before localPosition because the parent setter keeps world
            // position: a part made at the origin under a horse at (10, 0, 28) first gets local
            // (-10, 0, -28). Zeroing afterwards puts each part at the horse's origin.
            part.parent = horse_object.transform;
            part.localPosition = Vector3.zero;
        }
        parts[0].gameObject.AddComponent<Animator>();
        // The bone sits 1 above the horse's origin, which is where a mounted rider is placed.
        parts[2].localPosition = new Vector3(0f, 1f, 0f);
        var script_horse = horse_object.AddComponent<sc_horse>();
        Host.Set(script_horse, "body", parts[0]);
        Host.Set(script_horse, "collider_", parts[1]);
        Host.Set(script_horse, "sound_idle", new[] { new AudioClip { name = "horse idle" } });
        Host.Set(script_horse, "sound_walk", new[] { Sounds("horse walk"), Sounds("horse trot"), Sounds("horse gallop") });
        script_horse.bone = parts[2];
        script_horse.team = _rider.team;
        script_horse.script_man = _rider;
        // Both links are needed: horse makes the man's Run and RotateTo drive script_horse, and
        // HorseDeath clears the two together.
        _rider.horse = true;
        _rider.script_horse = script_horse;
        return script_horse;
    }

    public static sc_siege Siege(sc_game _game, string _name, int _team, Vector3 _position, bool _tower)
    {
        var siege_object = new GameObject(_name);
        siege_object.transform.position = _position;
        var collider = siege_object.AddComponent<Collider>();
        collider.center = new Vector3(0f, 1f, 0f);
        collider.radius = 1.5f;
        var script_siege = siege_object.AddComponent<sc_siege>();
        script_siege.tower = _tower;
        _game.team_siege[_team]._transform.Add(siege_object.transform);
        return script_siege;
    }

    /// <summary>
    /// A townsperson of type 1 and level 2 on the first of the path's points, each point linked to
    /// the others.
    /// </summary>
    public static sc_bot_town Town(string _name, params Vector3[] _points)
    {
        var script_path = new GameObject("Town path").AddComponent<sc_path>();
        for (int i = 0; i < _points.Length; i++)
        {
            // Each point links to every other index. For three points, 0 gets [1, 2], 1 gets [0,
            // 2] and 2 gets [0, 1]; the Where keeps a point from linking to itself.
            script_path.path.Add(new ClassPathPoint { _position = _points[i], radius = 1f, near_point = Enumerable.Range(0, _points.Length).Where(n => n != i).ToList() });
        }
        // The man stands on the first point, so _points must not be empty.
        var script_man = Body(_name, _points[0]);
        script_man.type = 1;
        script_man.level = 2;
        var script_town = script_man.gameObject.AddComponent<sc_bot_town>();
        script_town.script_path = script_path;
        script_town.SetPoint(script_path.path[0]);
        return script_town;
    }

    private static T Part<T>(string _name, Transform _parent) where T : Component
    {
        var part_object = new GameObject(_name);
        part_object.transform.parent = _parent;
        return part_object.AddComponent<T>();
    }

    private static ClassDialog Dialog(int _text, params ClassDialogButton[] _button)
    {
        return new ClassDialog { text = _text, button = _button };
    }

    /// <summary>
    /// The windows object with the hidden dialog window: a back button, a text box, a money label,
    /// the button prefab, one language of texts and the dialog tree 0 to 10.
    /// </summary>
    public static windows Windows(sc_game _game)
    {
        var windows_object = new GameObject("Windows");
        var script_windows = windows_object.AddComponent<windows>();
        var script_language = windows_object.AddComponent<sc_language>();
        // There is one language only, so sc_language.language must stay 0. In menu_button, id 2 is
        // Back.
        script_language.menu_button = new ClassLanguage { language = new[] { new ClassLanguageText { text = new[] { "Ok", "Close", "Back" } } } };
        // Text ids run from 0 to 14 and are used by ClassDialog.text and ClassDialogButton.name;
        // id 0 is empty.
        script_language.gwn_dialog = new ClassLanguage { language = new[] { new ClassLanguageText { text = new[] {
            "", "Good day, my lord.", "Will you tell of my deeds?", "Will you join my army?", "I have no time for talk.",
            "I will tell everyone of you.", "No.", "I have told of you already.", "I will follow you.",
            "I cannot go: I owe money.", "Pay the debt", "I serve you already.", "You cannot pay me.",
            "Your army is full.", "I am no fighter." } } } };
        var script_dialog = Part<win_dialog>("Dialog", windows_object.transform);
        script_windows.window = new[] { script_dialog.gameObject };
        // The window stays hidden until ActivateWindow shows it, which then calls
        // win_dialog.Activate.
        script_dialog.gameObject.SetActive(false);
        // The prefab is inactive and a root object, so Host.Active, and with it Buttons, never
        // lists it.
        var button_prefab = new GameObject("Button").AddComponent<gui_button2>();
        button_prefab.gameObject.SetActive(false);
        // The array index is the dialog id, 0 to 10. No button sets its dialog field, which stays
        // 0. Dialog 0 has buttons with texts 2 and 3, and dialog 6 has one with text 10.
        var dialog = new[] {
            Dialog(1, new ClassDialogButton { name = 2, function = 2 }, new ClassDialogButton { name = 3, function = 4 }),
            Dialog(4), Dialog(5), Dialog(6), Dialog(7), Dialog(8),
            Dialog(9, new ClassDialogButton { name = 10, function = 5 }),
            Dialog(11), Dialog(12), Dialog(13), Dialog(14) };
        // Only dialogs 0 and 1 get a function, and only dialog 1 is marked back.
        dialog[0].function = 1;
        dialog[1].function = 3;
        dialog[1].back = true;
        Host.Set(script_dialog, "button_back", Part<gui_button2>("Back", script_dialog.transform));
        Host.Set(script_dialog, "button_ob", button_prefab.transform);
        Host.Set(script_dialog, "gui_text", Part<gui_box>("Text", script_dialog.transform));
        Host.Set(script_dialog, "lab_money", Part<gui_label>("Money", script_dialog.transform));
        Host.Set(script_dialog, "dialog", dialog);
        Host.Set(script_dialog, "button_step", -0.1f);
        Host.Set(script_dialog, "button_pos", new Vector2(0f, 0.5f));
        Host.Set(script_dialog, "button_scale", new Vector2(0.3f, 0.08f));
        Host.Set(script_dialog, "script_windows", script_windows);
        Host.Set(script_dialog, "language", script_language);
        // The dialog shares the Game object's sc_info and sc_game, so the money, fame and army it
        // changes are what Program prints.
        Host.Set(script_dialog, "script_info", _game.GetComponent<sc_info>());
        Host.Set(script_dialog, "script_game", _game);
        return script_windows;
    }

    /// <summary>
    /// The dialog window's buttons as shown, the back button first.
    /// </summary>
    public static List<gui_button2> Buttons()
    {
        // Only active objects are listed, in the order they were made, so the hidden prefab is
        // left out.
        return Host.Active<gui_button2>();
    }

    /// <summary>
    /// A click: the button gets Unity's OnMouseDown message, and a frame runs.
    /// </summary>
    public static void Click(gui_button2 _button)
    {
        // Unity's SendMessage reaches the private OnMouseDown, which only sets down_pressed. The
        // frame that follows is when the window can read it.
        _button.gameObject.SendMessage("OnMouseDown");
        Host.Frame();
    }
}
