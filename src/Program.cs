// The host, playing the engine's part: it builds the table, calls the scripts' Start and Update,
// and turns each typed line into a frame's touches, tilts or button presses.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using N = System.Numerics;

/// <summary>
/// Holds the one table as static fields, so Run and the tests reach the same objects. Each Build
/// replaces them all.
/// </summary>
public static class Program
{
	/// <summary>
	/// Run returns this for an unknown first word and for missing or unparsable arguments.
	/// </summary>
	public const string help = "commands: touch began|moved|ended|canceled X Y, tilt X Y, zoom, roll, hit SPEED, reset, wait SECONDS";
	public static GameSystem system;
	public static Cup cup;
	public static CameraScript cam;
	public static Dice[] dice;

	public static void Main(string[] args)
	{
		// With no argument the mode is the empty string.
		Build(args.FirstOrDefault() ?? "");
		// Each typed line runs one command and prints the resulting state line. The loop ends when
		// input ends.
		for (string line; (line = Console.ReadLine()) != null;)
			Console.WriteLine(Run(line));
	}

	// A new table on an empty scene, as the mode menu would open it.
	public static void Build(string mode)
	{
		// Stored before the Start calls at the end, so anything read from it during Start sees
		// this mode.
		PlayerPrefs.SetString("selectedMode", mode);
		// Emptying the scene list drops every object of a previous table. The statics set below
		// are reset for the same reason.
		GameObject.all.Clear();
		Screen.width = 1080;
		Screen.height = 1920;
		// 1/60 s per frame. The roll, wait and physics steps all scale by it.
		Time.deltaTime = 1 / 60f;
		Input.acceleration = Vector3.zero;

		system = new GameObject("System") { tag = "system" }.AddComponent<GameSystem>();
		GameObject bottom = new GameObject("Cup Bottom");
		GameObject top = new GameObject("Cup Top (the cup)");
		top.transform.position = new Vector3(0, 8, 0);
		// Touches are tested against this ball of radius 4 around (0, 8, 0). A touch at the screen
		// centre casts a ray aimed at (0, 5, 0), which passes about 2.5 from the ball's centre and
		// so hits it.
		top.AddComponent<Collider>().radius = 4;
		cup = top.AddComponent<Cup>();
		// The cup starts at y 8, the same value as cupTop.
		cup.cupTop = 8;
		cup.cupBottom = 2;
		cup.zoomButton = new GameObject("Zoom").AddComponent<Button>();
		cup.addButton = new GameObject("Add").AddComponent<Button>();
		cup.removeButton = new GameObject("Remove").AddComponent<Button>();

		// Camera.main looks up this tag.
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 40, -50);
		camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, 5, 0) - camera.transform.position);
		cam = camera.AddComponent<CameraScript>();
		cam.cup = top;
		cam.cupBotton = bottom;

		// Two dice at x -1.5 and 1.5, resting at y 1.
		dice = new[] { -1.5f, 1.5f }.Select(x => {
			GameObject o = new GameObject("Dice");
			o.transform.position = new Vector3(x, 1, 0);
			o.AddComponent<Rigidbody>();
			o.AddComponent<AudioSource>();
			o.AddComponent<Collider>();
			Dice d = o.AddComponent<Dice>();
			d.speed = 300;
			d.diceRollingSound = new AudioClip { name = "dice-rolling" };
			return d;
		}).ToArray();

		// The list is copied, so a Start that creates objects does not break the loop.
		foreach (GameObject o in GameObject.all.ToList()) o.SendMessage("Start");
	}

	public static string Run(string line)
	{
		// Extra spaces are dropped. An empty line gives no words, and the null first word falls to
		// the default case.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		try {
			switch (w.FirstOrDefault()) {
			case "touch":
				// The phase name is matched ignoring case. Frame clears the touches again, so a
				// touch lasts one frame.
				Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(w[1], true), position = new Vector2(float.Parse(w[2]), float.Parse(w[3])) } };
				break;
			case "tilt":
				Input.acceleration = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				break;
			case "zoom":
				// A press only counts while the button is enabled.
				if (cup.zoomButton.enabled) cam.Zoom();
				break;
			case "roll":
				foreach (Dice d in dice) d.applyRandomForce();
				break;
			case "hit":
				dice[0].gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(float.Parse(w[1]), 0, 0) });
				break;
			case "reset":
				cup.reset();
				foreach (Dice d in dice) d.reset();
				break;
			case "wait":
				// Seconds become frames, e.g. 1.05 / (1/60) = 63. A value under 1/120 rounds to 0
				// frames, so only the state is returned.
				frames = (int)Math.Round(float.Parse(w[1]) / Time.deltaTime);
				break;
			default:
				return help;
			}
		} catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException) {
			return help;
		}
		for (int i = 0; i < frames; i++) Frame();
		return State();
	}

	static void Frame()
	{
		// Only active objects get Update. The copy keeps the loop valid if an Update creates
		// objects.
		foreach (GameObject o in GameObject.all.Where(o => o.activeSelf).ToList()) o.SendMessage("Update");
		// Bodies are moved even on inactive objects.
		foreach (Rigidbody body in GameObject.all.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null)) {
			Transform t = body.transform;
			t.position += body.velocity * Time.deltaTime;
			// A cube of side 1 rolls about the axis across its way.
			N.Vector3 axis = new N.Vector3(body.velocity.z, 0, -body.velocity.x);
			if (axis != N.Vector3.Zero)
				t.rotation = new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), axis.Length() * Time.deltaTime / 0.5f) * t.rotation.value));
			// Speed drops 5% a frame. From 1 it is under 0.01 after 90 frames (0.95^90 ≈ 0.0099)
			// and is then zeroed.
			body.velocity = body.velocity.magnitude < 0.01f ? Vector3.zero : body.velocity * 0.95f;
		}
		Input.touches = new Touch[0];
	}

	public static string State()
	{
		// Fields are split by " | ". The tests read the second field as the freeze state.
		return $"cup {cup.transform.position.y:F2} {(cup.closed ? "closed" : "open")} | {(system.freezed ? "frozen" : "free")}"
			+ $" | buttons {(cup.zoomButton.enabled ? "on" : "off")} | camera {cam.position} {cam.transform.position} | dice "
			+ string.Join(" ", dice.Select(d => $"{d.point} {d.transform.position}"));
	}
}
