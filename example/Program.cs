// The start: does Unity's part for the game's scripts. It builds one scene in code, runs about 30
// seconds of frames, printing the battle and the town walk once a second, then the player talks
// to the townsperson through the dialog window.
using System;
using System.Linq;
using UnityEngine;

// Seeding Random first makes each run draw the same numbers. example_scene builds the whole scene
// before any frame runs. Host.Run and Host.Frame then stand in for Unity's loop, and between runs
// the printout reads the bodies' public fields directly. The dialog is driven only through
// example_scene.Click, which sends OnMouseDown to a button and runs one frame. Show reads the Text
// box and the Money label by object name.
UnityEngine.Random.InitState(12);
var script_game = example_scene.Game(new Vector3(5f, 5f, 14f));
var sword = example_scene.Weapon(0, 20f, 1.5f, 0.5f);
var bow = example_scene.Weapon(1, 10f, 40f, 2f);
// Each bot is mapped to the sc_man_new on its object, so men[2] is swordsman 1 and men[3] is the
// rider.
var men = new[] {
    example_scene.Soldier(script_game, "swordsman 0", 0, new Vector3(0f, 0f, 0f), sword),
    example_scene.Soldier(script_game, "archer 0", 0, new Vector3(-6f, 0f, -4f), bow),
    example_scene.Soldier(script_game, "swordsman 1", 1, new Vector3(0f, 0f, 16f), sword),
    example_scene.Soldier(script_game, "rider 1", 1, new Vector3(10f, 0f, 28f), sword) }.Select(b => b.GetComponent<sc_man_new>()).ToList();
// Team 1 starts at higher z, and turning it 180 degrees faces it toward team 0. The rider needs no
// turn of its own, since its Update copies the horse's rotation.
men[2].transform.eulerAngles = new Vector3(0f, 180f, 0f);
var script_horse = example_scene.Horse("horse 1", men[3]);
script_horse.transform.eulerAngles = new Vector3(0f, 180f, 0f);
example_scene.Siege(script_game, "battering ram 1", 1, new Vector3(-12f, 0f, 40f), false);
var script_town = example_scene.Town("townsman", new Vector3(60f, 0f, 0f), new Vector3(70f, 0f, 0f), new Vector3(65f, 0f, 10f));
var script_player = example_scene.Body("player", new Vector3(60f, 0f, -5f));
script_player.player = true;
var script_windows = example_scene.Windows(script_game);
// The townsman goes last, at index 4, so the loop prints and watches it too.
men.Add(script_town.GetComponent<sc_man_new>());

Console.WriteLine("Battle: team 0 a swordsman and an archer; team 1 a swordsman and a rider; a town path with a townsman.");
// Marks deaths already printed, so each one is reported once.
var dead = men.ToDictionary(m => m, m => false);
for (int second = 1; second <= 30; second++)
{
    // This is (int)(1 / 0.02 + 0.5) = 50 frames of 0.02 s.
    Host.Run(1f);
    // From second 12 the player's arrows hit the enemy horse, 100 a hit.
    if (second >= 12 && script_horse.enabled)
    {
        script_horse.Damage(100f, 1, script_player);
        var element = script_game.damage_enemy.element.Last();
        Console.WriteLine($"  the player hits horse 1: damage feed [icon {element.icon}] {element.text}" + (script_horse.enabled ? "" : "; horse 1 dies, its rider is on foot"));
    }
    var line = men.Select(m => $"{m.name} {Flat(m.transform.position)} {m.health}" + (m.horse ? " mounted" : "") + (m.arrow == 2 ? " shooting at the siege machine" : ""));
    var horse = script_horse.enabled ? $"horse 1 {Flat(script_horse.transform.position)} {script_horse.health}" : "horse 1 dead";
    Console.WriteLine($"{second,2} s: {string.Join(" | ", line)} | {horse}");
    foreach (var man in men.Where(m => m.death && !dead[m]))
    {
        dead[man] = true;
        Console.WriteLine($"  {man.name} died");
    }
}

Console.WriteLine("The player talks to the townsman.");
script_windows.script_man_talk = script_town;
script_town.talk_man = script_player;
script_windows.ActivateWindow(true, 0, 0, false, false);
// One frame lets the newly shown dialog's behaviours run before its buttons are read.
Host.Frame();
Show("opened");
// Dialog 0 offers fame and recruiting to a townsman who wants to talk.
if (example_scene.Buttons().Count > 1)
{
    Click(1, "ask for fame");
    Click(0, "back");
    Click(2, "recruit");
    if (example_scene.Buttons().Count > 1)
    {
        Click(1, "pay the debt");
    }
}
while (script_windows.window[0].activeSelf)
{
    Click(0, "back");
}
var stop = script_town.transform.position;
Host.Run(3f);
Console.WriteLine($"The talk is over; the townsman walks on from {Flat(stop)} to {Flat(script_town.transform.position)}.");

// The button list is read anew on each click, as a click can change which buttons are shown.
void Click(int _button, string _what)
{
    example_scene.Click(example_scene.Buttons()[_button]);
    Show("clicked " + _what);
}

void Show(string _what)
{
    var buttons = example_scene.Buttons().Select(b => $"[{b.text}]");
    var label = GameObject.Find("Money");
    var money = label && label.GetComponent<gui_label>().enabled ? $" ({label.GetComponent<gui_label>().text})" : "";
    // GameObject.Find finds only active objects, so the Text box is not found once the dialog
    // window is hidden.
    var text = GameObject.Find("Text") ? GameObject.Find("Text").GetComponent<gui_box>().text : "(window closed)";
    var info = script_game.GetComponent<sc_info>();
    Console.WriteLine($"  {_what}: \"{text}\"{money} {string.Join(" ", buttons)}; money {info.money}, fame {script_game.fame}, army {script_game.solder.Count}/{script_game.solder_max}");
}

// Keeps x and z with one decimal, e.g. (60.0, -5.0) for the player's start.
static string Flat(Vector3 _position) => $"({_position.x:F1}, {_position.z:F1})";
