/*
 * Checks a townsperson's walking along linked path points and its dialog through the window's
 * buttons, with each test on a fresh scene. The constructor builds the townsman and dialog window
 * and fixes his wishes, and Talk opens the window, clicks buttons by index and reads the shown
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class town_tests : scene_test
{
    private sc_bot_town script_town;
    private windows script_windows;

    public town_tests()
    {
        // The three positions become linked path points for the townsman to walk between.
        script_town = example_scene.Town("townsman", new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(0f, 0f, 10f));
        script_windows = example_scene.Windows(script_game);
        // The wishes are set only after this frame because the first frame rolls them at random,
        // as the wish test shows, and would overwrite them.
        Host.Frame();
        script_windows.script_man_talk = script_town;
        script_town.dialog_want_talk = 1;
        script_town.dialog_want_fame = 1;
        script_town.dialog_want_recruit = 2;
        script_town.dialog_dept = 30;
    }

    // Opens the dialog window, clicks the buttons given (0 is back) and returns the text shown.
    private string Talk(params int[] _buttons)
    {
        script_windows.ActivateWindow(true, 0, 0, false, false);
        Host.Frame();
        foreach (var button in _buttons)
        {
            example_scene.Click(example_scene.Buttons()[button]);
        }
        // The result is null once the window holds no "Text" object, as after Back closes it.
        return GameObject.Find("Text") ? GameObject.Find("Text").GetComponent<gui_box>().text : null;
    }

    private int money => script_game.GetComponent<sc_info>().money;

    [Fact]
    public void Townsperson_walks_to_linked_points_avoiding_the_last_one_and_stops_at_a_dead_end()
    {
        var script_man = script_town.GetComponent<sc_man_new>();
        Assert.Equal(0.6f, script_man.speed);
        // The list starts with the current point and grows by one each time the townsman picks a
        // new point.
        var points = new List<ClassPathPoint> { script_town.point };
        for (int frame = 0; frame < 3000; frame++)
        {
            Host.Frame();
            // The upper bound of 1.81 is three times the 0.6 speed, plus a small margin.
            Assert.InRange(script_man.GetComponent<Rigidbody>().velocity.magnitude, 0f, 1.81f);
            if (script_town.point != points.Last())
            {
                points.Add(script_town.point);
                // The walk target only has to be within one unit of the chosen point on x and z,
                // not exactly on it.
                Assert.InRange(Mathf.Abs(script_town.target_position.x - script_town.point._position.x), 0f, 1f);
                Assert.InRange(Mathf.Abs(script_town.target_position.z - script_town.point._position.z), 0f, 1f);
            }
        }
        Assert.True(points.Count > 4);
        // For index i this compares points[i + 2] with points[i], so no step returns to the point
        // just left.
        Assert.All(points.Skip(2).Select((p, i) => p != points[i]), Assert.True);

        // With every link cleared there is no next point, so after ten seconds the walking must
        // have stopped.
        script_town.script_path.path.ForEach(p => p.near_point.Clear());
        Host.Run(10f);
        Assert.False(script_town.go_to_target);
        Assert.Equal(Vector3.zero, script_man.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void Wishes_are_rolled_at_start_within_their_ranges()
    {
        // This townsperson gets no extra path points, so only its wishes are checked.
        var other = example_scene.Town("other", Vector3.zero);
        Host.Frame();
        Assert.InRange(other.dialog_want_talk, 0, 2);
        Assert.InRange(other.dialog_want_fame, 0, 2);
        Assert.InRange(other.dialog_want_recruit, 0, 4);
        Assert.InRange(other.dialog_dept, 10, 199);
        Assert.Equal(1, other.dialog_type_man);
    }

    [Fact]
    public void A_talking_townsperson_stops_and_faces_the_speaker_and_walks_on_when_the_window_closes_the_talk()
    {
        var player = example_scene.Body("player", new Vector3(-5f, 0f, -5f));
        // Two seconds of walking first, so that stopping and turning are seen from motion.
        Host.Run(2f);
        script_town.talk_man = player;
        Host.Run(1f);
        var position = script_town.transform.position;
        Host.Run(1f);
        Assert.Equal(position, script_town.transform.position);
        var to_player = Quaternion.LookRotation(player.transform.position - position).eulerAngles.y;
        // The heading is compared by yaw alone, within one degree, with any wrap past 180 degrees
        // folded away.
        Assert.InRange(Functions.AngleSingle180Abs(script_town.transform.eulerAngles.y - to_player), 0f, 1f);

        Talk();
        // The last argument true makes closing the window end the talk, which clears talk_man and
        // lets the walk go on.
        script_windows.ActivateWindow(false, 0, 0, false, true);
        Assert.Null(script_town.talk_man);
        Host.Run(1f);
        Assert.NotEqual(position, script_town.transform.position);
    }

    [Fact]
    public void Dialog_window_lays_out_dialog_0_and_clicks_load_dialogs_back_returns_or_closes()
    {
        Assert.Equal("Good day, my lord.", Talk());
        var buttons = example_scene.Buttons();
        Assert.Equal(new[] { "Back", "Will you tell of my deeds?", "Will you join my army?" }, buttons.Select(b => b.text));
        Assert.Equal(new Vector3(0f, 0.4f, 0f), buttons[2].transform.localPosition);
        Assert.Equal(new Vector3(0.3f, 0.08f, 1f), buttons[2].transform.localScale);
        var label = GameObject.Find("Money").GetComponent<gui_label>();
        Assert.False(label.enabled);

        // A wish of 1 for recruiting is what leads to the debt answer, so the debt branch can be
        // checked.
        script_town.dialog_want_recruit = 1;
        example_scene.Click(buttons[2]);
        Assert.Equal("I cannot go: I owe money.", GameObject.Find("Text").GetComponent<gui_box>().text);
        Assert.True(label.enabled);
        // The label shows dialog_dept, set to 30 in the constructor.
        Assert.Equal("30", label.text);
        Assert.Equal(new[] { "Back", "Pay the debt" }, example_scene.Buttons().Select(b => b.text));
        example_scene.Click(example_scene.Buttons()[0]);
        Assert.Equal("Good day, my lord.", GameObject.Find("Text").GetComponent<gui_box>().text);
        example_scene.Click(example_scene.Buttons()[0]);
        Assert.False(script_windows.window[0].activeSelf);

        script_windows.script_man_talk = script_town;
        script_town.dialog_want_talk = 0;
        // With no wish to talk, clicking Back closes the window, so no text is left.
        Assert.Null(Talk(0));
    }

    [Fact]
    public void Fame_is_given_once_refused_by_who_wont_and_a_townsperson_who_wont_talk_gives_it()
    {
        Assert.Equal("I will tell everyone of you.", Talk(1));
        Assert.Equal("I have told of you already.", Talk(1));
        // Only the first telling adds fame: 3, and the repeated answer adds nothing.
        Assert.Equal(3, script_game.fame);
        script_town.dialog_fame = false;
        script_town.dialog_want_fame = 0;
        Assert.Equal("No.", Talk(1));
        Assert.Equal(3, script_game.fame);
        script_town.dialog_want_talk = 0;
        Assert.Equal("I have no time for talk.", Talk());
        // Refusing to talk still adds 3 fame while dialog_fame is false, taking it from 3 to 6.
        Assert.Equal(6, script_game.fame);
    }

    [Fact]
    public void Recruiting_pays_the_price_into_the_army_or_answers_why_not()
    {
        Assert.Equal("I will follow you.", Talk(2));
        // The first hire leaves 80 money and one soldier in the army.
        Assert.Equal((80, 1), (money, script_game.solder.Count));
        Assert.Equal("I serve you already.", Talk(2));
        script_town.dialog_want_recruit = 1;
        Assert.Equal("I will follow you.", Talk(2, 1));
        // Button 1 pays the debt, and the hire follows: money falls by 50, from 80 to 30, and a
        // second soldier joins.
        Assert.Equal((30, 2), (money, script_game.solder.Count));
        script_town.dialog_want_recruit = 2;
        Assert.Equal("Your army is full.", Talk(2));
        Assert.Equal(30, money);
        script_game.solder_max = 3;
        // Raising the cap rules out the full-army answer, so only the money decides, and 19 is
        // refused both with and without a debt.
        script_game.GetComponent<sc_info>().money = 19;
        Assert.Equal("You cannot pay me.", Talk(2));
        script_town.dialog_want_recruit = 1;
        Assert.Equal("You cannot pay me.", Talk(2, 1));
        Assert.Equal((19, 2), (money, script_game.solder.Count));
        script_town.dialog_want_recruit = 0;
        Assert.Equal("No.", Talk(2));
        // A dialog_type_man of 0 is answered as a non-fighter, even though the recruit wish of 0
        // alone gives "No.".
        script_town.dialog_type_man = 0;
        Assert.Equal("I am no fighter.", Talk(2));
    }
}
