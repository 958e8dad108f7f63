/*
 * Drives the table only through Program.Build, Program.Run and the static fields Program exposes,
 * then checks either the returned state line or the components directly. Every test starts with
 * Build, because the scene list, input and prefs are static and would otherwise carry over from
 * the previous test. The close and open strings are whole gestures: a drag from the screen centre,
 * a release, and a wait long enough for the cup to settle. Some tests set fields such as picked or
 * freezed directly before running commands, to reach states no command gives.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using N = System.Numerics;

// Each test builds its own table through the host. The engine's state is static, so all the
// tests stay in this one class, which xunit runs one test at a time.
public class TableTests
{
	/// <summary>
	/// Close drags 360 pixels down and open drags 340 up, both past a tenth of the screen (192).
	/// The wait of 1.05 s is 63 frames.
	/// </summary>
	const string close = "touch began 540 960|touch ended 540 600|wait 1.05";
	const string open = "touch began 540 960|touch ended 540 1300|wait 1.05";

	// Runs commands split by '|' and returns the last state line.
	static string Run(string lines) => lines.Split('|').Aggregate("", (state, line) => Program.Run(line));

	static Vector3 Velocity(Dice d) => d.GetComponent<Rigidbody>().velocity;

	[Fact]
	public void Camera_eases_to_its_far_view_in_two_seconds()
	{
		Program.Build("Lucky");
		Transform t = Program.cam.transform;
		// The camera is moved away first so the easing can be seen. After 15 frames it has not
		// arrived, and after 108 more it has.
		t.position = new Vector3(0, 0, -10);
		t.rotation = Quaternion.identity;
		Assert.DoesNotContain("camera Far (0.00, 40.00, -50.00)", Run("wait 0.25"));
		// The forward (0, -35, 50) from (0, 40, -50) to (0, 5, 0), divided by its length 61.03,
		// gives (0, -0.57, 0.82).
		Assert.Contains("camera Far (0.00, 40.00, -50.00)", Run("wait 1.8"));
		// Aimed at the cup bottom, (0, 0, 0), plus the offset (0, 5, 0).
		Assert.Equal("(0.00, -0.57, 0.82)", t.forward.ToString());
	}

	[Fact]
	public void Zoom_goes_near_hiding_the_cup_and_back_far_showing_it()
	{
		Program.Build("Lucky");
		// Each zoom is followed by 126 frames, enough for either move to finish.
		Assert.Contains("camera Near (0.00, 43.00, -10.00)", Run("zoom|wait 2.1"));
		Assert.False(Program.cup.gameObject.activeSelf);
		Assert.Contains("camera Far (0.00, 40.00, -50.00)", Run("zoom|wait 2.1"));
		Assert.True(Program.cup.gameObject.activeSelf);
	}

	// 40% of the 1920 pixel screen covers the range 2..8, clamped to it.
	[Theory]
	[InlineData(576, 5)]
	[InlineData(0, 2)]
	[InlineData(1344, 8)]
	public void Touching_the_cup_drags_it(int y, float cupY)
	{
		Program.Build("Lucky");
		// The expected heights follow from a drag of 960 - y pixels over 768. Dragging 384 pixels
		// moves the cup 3 of its 6 units, from 8 to 5. A drag of 960 would reach 0.5 and one of
		// -384 would reach 11, and these are clamped to 2 and 8.
		Assert.StartsWith($"cup {cupY:F2} open", Run($"touch began 540 960|touch moved 540 {y}"));
	}

	[Theory]
	[InlineData("Cup Top", 540)]
	[InlineData("Cup Top (the cup)", 10)]
	public void A_touch_that_misses_the_cup_or_meets_a_short_name_moves_nothing(string name, int x)
	{
		Program.Build("Lucky");
		Program.cup.gameObject.name = name;
		// The first row touches the cup but renames its object. The second keeps the name and
		// touches at x 10, beside the cup. The cup must then still be at 8 after 66 frames.
		Assert.StartsWith("cup 8.00 open", Run($"touch began {x} 960|touch moved {x} 576|touch ended {x} 576|wait 1.1"));
	}

	// A tenth of the screen is 192 pixels; a shorter release returns the cup where it was.
	[Theory]
	[InlineData(false, -193, true)]
	[InlineData(false, -191, false)]
	[InlineData(true, 193, false)]
	[InlineData(true, 191, true)]
	public void Release_opens_closes_or_returns_and_the_cup_eases_there(bool closedBefore, int dy, bool closed)
	{
		Program.Build("Lucky");
		if (closedBefore) Run(close);
		// A drag of 193 pixels has already moved the cup about 1.5 units (to 6.49 from 8, or 3.51
		// from 2). That is why the cup is checked mid-way before it eases.
		Run($"touch began 540 960|touch moved 540 {960 + dy}|touch ended 540 {960 + dy}");
		Assert.InRange(Program.cup.transform.position.y, 2.1f, 7.9f);
		Assert.StartsWith(closed ? "cup 2.00 closed" : "cup 8.00 open", Run("wait 1.1"));
	}

	[Fact]
	public void Buttons_work_only_while_the_cup_is_open()
	{
		Program.Build("Lucky");
		// The zoom comes after closing, so the camera must still be Far.
		Run(close + "|zoom|wait 2.1");
		Assert.False(Program.cup.zoomButton.enabled || Program.cup.addButton.enabled || Program.cup.removeButton.enabled);
		Assert.Equal("Far", Program.cam.position);
		Run(open);
		Assert.True(Program.cup.zoomButton.enabled && Program.cup.addButton.enabled && Program.cup.removeButton.enabled);
	}

	[Theory]
	[InlineData("Liar", "free free frozen frozen frozen frozen frozen")]
	[InlineData("Lucky", "free free frozen free frozen frozen frozen")]
	[InlineData("BigSmall", "free free frozen free frozen frozen free")]
	public void Each_mode_freezes_the_dice_at_its_moments(string mode, string states)
	{
		Program.Build(mode);
		// The first step drags only 140 pixels, under the tenth of the screen, so it changes
		// nothing. The rest close, open, close, open, reset and close again, one state per step.
		string[] steps = { "touch began 540 960|touch moved 540 1100|touch ended 540 1100", close, open, close, open, "reset|wait 1.1", close };
		Assert.Equal(states, string.Join(" ", steps.Select(s => Run(s).Split(" | ")[1])));
	}

	[Fact]
	public void Reset_starts_a_new_round()
	{
		Program.Build("Lucky");
		// Set before the rounds so the reset must clear it.
		Program.dice[0].picked = true;
		Run(close + "|" + open + "|" + close + "|roll");
		Run("reset");
		Assert.False(Program.cup.closed || Program.cup.closedOnce || Program.cup.openedOnce);
		Assert.All(Program.dice, d => {
			Assert.False(d.picked);
			// After the reset each dice must be at (0, 9, 0) with zero velocity.
			Assert.Equal("(0.00, 9.00, 0.00)", d.transform.position.ToString());
			Assert.Equal(Vector3.zero, Velocity(d));
		});
		Assert.StartsWith("cup 8.00", Run("wait 1.1"));
	}

	[Theory]
	[InlineData(1, 0, 0, 5)]
	[InlineData(1, 0, 180, 2)]
	[InlineData(1, 0, -90, 6)]
	[InlineData(1, 0, 90, 1)]
	[InlineData(0, 1, 90, 3)]
	[InlineData(0, 1, -90, 4)]
	public void The_dice_shows_the_face_that_points_up(float x, float z, float degrees, int point)
	{
		Program.Build("Lucky");
		// Turns the dice about the x or z axis. The wait of 0.02 s rounds to 1 frame, so one
		// Update reads the face before any roll moves it.
		Program.dice[0].transform.rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(new N.Vector3(x, 0, z), degrees * MathF.PI / 180));
		Run("wait 0.02");
		Assert.Equal(point, Program.dice[0].point);
	}

	[Fact]
	public void A_quick_tilt_pushes_the_dice_and_they_roll()
	{
		Program.Build("Lucky");
		// Sixty frames after a tilt of 0.1 along x, the dice must have moved along z and turned.
		Run("tilt 0.1 0|wait 1");
		Transform t = Program.dice[0].transform;
		Assert.True(t.position.z > 0.05f);
		Assert.NotEqual(Quaternion.identity.value, t.rotation.value);
	}

	// The first dice is picked: only a roll of the second, unfrozen, pushes anything.
	[Theory]
	[InlineData(false, "tilt 0.08 0", false)]
	[InlineData(true, "tilt 1 0", false)]
	[InlineData(true, "roll", false)]
	[InlineData(false, "roll", true)]
	public void Nothing_pushes_frozen_or_picked_dice_nor_does_a_slow_tilt(bool frozen, string command, bool pushed)
	{
		Program.Build("Lucky");
		// The rows cover frozen and free dice. The first dice is always picked and must stay
		// still.
		Program.system.freezed = frozen;
		Program.dice[0].picked = true;
		Run(command);
		Assert.Equal(Vector3.zero, Velocity(Program.dice[0]));
		Assert.Equal(pushed, Velocity(Program.dice[1]).magnitude > 0);
	}

	[Fact]
	public void A_dice_that_flies_off_is_put_back_unless_picked()
	{
		Program.Build("Lucky");
		Program.dice[1].picked = true;
		foreach (Dice d in Program.dice) d.transform.position = new Vector3(11, 0, 0);
		// 0.02 s is one frame. Only the unpicked dice returns to (0, 9, 0).
		Run("wait 0.02");
		Assert.Equal("(0.00, 9.00, 0.00)", Program.dice[0].transform.position.ToString());
		Assert.Equal("(11.00, 0.00, 0.00)", Program.dice[1].transform.position.ToString());
	}

	[Fact]
	public void Only_a_hard_hit_plays_the_rolling_sound()
	{
		Program.Build("Lucky");
		StringWriter output = new StringWriter();
		// Output is captured through Console. Program.Run returns its state line instead of
		// printing it, so only the sound line is written. A hit of speed 100 plays at 0.50, and
		// one of 40 plays nothing.
		Console.SetOut(output);
		Run("hit 100|hit 40");
		Assert.Equal("sound dice-rolling at volume 0.50" + Environment.NewLine, output.ToString());
	}

	[Theory]
	[InlineData("jump")]
	[InlineData("touch began")]
	public void An_unknown_command_prints_the_list(string line)
	{
		Program.Build("Lucky");
		// "jump" reaches the default case. "touch began" lacks its coordinates, so the index error
		// is caught and the list is returned.
		Assert.Equal(Program.help, Program.Run(line));
	}
}
