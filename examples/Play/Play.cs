/*
 * Drives the game from a text script and prints a transcript of what the screen shows. Run sets
 * Host up once (scene list, scene builder, layers, sound and animation printers, random seed),
 * loads the start scene, then hands each input line to Execute until input ends or Host.quit is
 * set. Execute runs one command against Host or a found object, settles the frame and calls Show,
 * which prints only values that changed since the last print.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part that the engine plays in a built game: it loads the scenes (built in Scenes), reads
/// commands from its input, runs frames and prints what the screen shows.
/// </summary>
public static class Play {

	/// <summary>
	/// One simulated frame in seconds; wait 1 runs 50 of them.
	/// </summary>
	const float frame = 0.02f;
	/// <summary>
	/// Last text printed per component, null while its object is inactive, so only changes print
	/// and a component that becomes active again prints again.
	/// </summary>
	static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
	static bool cursor = true;
	static string selected;

	public static void Main () {
		Run(Console.In, "Intro");
	}

	/// <summary>Runs the commands of the input, one a line, after loading the start scene if one is given.</summary>
	public static void Run (TextReader input, string start = null) {
		// Set-up happens on the first Run only, so a later Run keeps the builder and the random
		// state already in place.
		if (Host.buildScene == null) {
			Host.scenes = new[] { "Intro", "Main", "SL01-Backyard", "SL02-Joymart" };
			Host.buildScene = Scenes.Build;
			// Six default layers plus two blanks put Floor at index 8, the layer Scenes gives the
			// floor.
			Host.layers = Host.layers.Concat(new[] { "", "", "Floor" }).ToArray();
			// A looping source that is already playing is not printed again.
			Host.playing = s => { if (!s.isPlaying || !s.loop) Console.WriteLine("sound [" + s.gameObject.name + "] " + (s.clip == null ? "" : s.clip.name)); };
			Host.animating = (c, name, value) => Console.WriteLine("anim [" + c.gameObject.name + "] " + name + " " + value);
			UnityEngine.Random.InitState(1);
		}
		Host.quit = false;
		if (start != null) Execute("load " + start);
		string line;
		while (!Host.quit && (line = input.ReadLine()) != null) {
			Execute(line);
		}
	}

	static void Execute (string line) {
		// Quoted text is one word without its quotes: move "Main Camera" 0 10 -6 gives five words.
		List<string> a = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
		// Blank lines and lines starting with # skip even the settle and the print.
		if (a.Count == 0 || a[0].StartsWith("#")) return;
		try {
			switch (a[0]) {
			case "load": Application.LoadLevel(a[1]); break;
			// Rounded to whole frames: wait 0.5 runs 25, wait 0.01 runs none.
			case "wait": for (int i = 0; i < Math.Round(F(a[1]) / frame) && !Host.quit; i++) Host.Frame(frame); break;
			case "press": Host.Hold(a[1], 1); Host.Frame(frame); Host.Hold(a[1], 0); break;
			case "hold": Host.Hold(a[1], F(a[2])); break;
			case "mouse": Host.Mouse(F(a[1]), F(a[2])); break;
			case "pad": Host.Pad(a[1]); break;
			case "send": Find(a[1]).SendMessage(a[2], a.Count > 3 ? a[3] : null); break;
			case "type": Find(a[1]).GetComponent<Text>().text = a[2]; break;
			case "anim":
				Animator animator = Find(a[1]).GetComponent<Animator>();
				if (a[2] == "state") animator.Play(a[3]);
				else animator.SetFloat(a[2], F(a[3]));
				break;
			case "touch": Host.Touch(Find(a[1]), Find(a[2])); break;
			case "leave": Host.Leave(Find(a[1]), Find(a[2])); break;
			case "hit": Host.Hit(Find(a[1]), Find(a[2])); break;
			case "move": Find(a[1]).transform.position = new Vector3(F(a[2]), F(a[3]), F(a[4])); break;
			case "where":
				GameObject g = Find(a[1]);
				Rigidbody body = g.GetComponent<Rigidbody>();
				Console.WriteLine(g.name + " at " + g.transform.position + " rotation " + g.transform.eulerAngles
					+ (body == null ? "" : " velocity " + body.velocity) + (g.activeInHierarchy ? " active" : " inactive"));
				break;
			default: Console.WriteLine("unknown command: " + a[0]); break;
			}
		} catch (Exception e) when (e is ArgumentException || e is NullReferenceException || e is FormatException) {
			Console.WriteLine("can't do that: " + line);
		}
		// Runs even after a failed command, so destroys and scene loads it asked for happen before
		// printing.
		Host.Settle();
		Show();
	}

	static float F (string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// By name, an active object first, else an inactive one, else the first active one whose name begins
	// so; then down a path of child names ("Zombie(Clone)1/Spine").
	static GameObject Find (string name) {
		string[] path = name.Split('/');
		GameObject g = GameObject.Find(path[0]) ?? Host.Objects.FirstOrDefault(o => o.name == path[0])
			?? Host.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name.StartsWith(path[0]));
		// Each part takes the first match among everything GetComponentsInChildren returns, not
		// only direct children; a miss stays null to the end.
		foreach (string part in path.Skip(1))
			g = g?.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(c => c.name == part);
		if (g == null) throw new ArgumentException("no object " + name);
		return g;
	}

	static void Show () {
		foreach (GameObject g in Host.Objects.ToList()) {
			Show(g, g.GetComponent<Text>(), t => t.text);
			Show(g, g.GetComponent<Image>(), i => i.enabled && i.sprite != null ? "image " + i.sprite.name : "no image");
			Show(g, g.GetComponent<Slider>(), s => s.value.ToString(CultureInfo.InvariantCulture));
			Show(g, g.GetComponent<LineRenderer>(), l => l.enabled ? "line on" : "line off");
		}
		if (Cursor.visible != cursor) Console.WriteLine("cursor " + ((cursor = Cursor.visible) ? "shown" : "hidden"));
		GameObject now = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		// A deselection prints nothing and keeps the old name.
		if (now != null && now.name != selected) Console.WriteLine("selected " + (selected = now.name));
	}

	// Prints what an active component shows when it differs from what was printed last.
	static void Show<T> (GameObject g, T c, Func<T, string> view) where T : Component {
		if (c == null) return;
		string now = g.activeInHierarchy ? view(c) : null;
		shown.TryGetValue(c, out string was);
		// An empty first value is silent: a blank label prints once it gets text, while HealthText
		// prints 100 on the first Show.
		if (now != null && now != was && (was != null || now != "")) Console.WriteLine("[" + g.name + "] " + now);
		shown[c] = now;
	}
}
