/*
 * Runs the game scripts from text commands. Main hooks Scenes.Build into Engine.sceneBuilder,
 * loads MainMenu, then passes each input line to Run. Run turns a command into what a player would
 * cause: a public handler called through reflection (Press), mouse frames or drag-handler events
 * (Drag, Release), a key press, or a collision sent through Engine.Collide (Hit). Frames advances
 * time, and each frame also reports the wheel pin's peg contacts. After every command Show flushes
 * Engine.printed and draws the Canvas panels, plus the world in GameOnePlayer. The static fields
 * carry a held drag and the last peg reading across commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part for the game scripts. It loads "MainMenu", runs frames and
/// takes one command a line for what a player does; after each command it prints the lines the
/// stand-ins printed and what the screen shows.
/// </summary>
static class Program
{
	/// <summary>
	/// Printed for any first word that is not a command, which is how help works.
	/// </summary>
	const string help = @"commands:
  press HANDLER [ARG]        press a button: calls the public handler of an active component,
                             refused when each button that calls it is hidden or locked
  press OBJECT.SetActive B   a button that shows (true) or hides (false) an object
  drag X1 Y1 X2 Y2 [hold]    drag the pointer in screen pixels (800 x 480, origin bottom left);
                             hold keeps it pressed until release
  release                    let go of a held drag
  escape                     press the Escape key
  wait SECONDS               let time pass (50 frames a second)
  hit PATH                   the newest flying projectile meets the collider at PATH, e.g.
                             Enemies/Head, Player/Body, Ground, HealthPickup
  seed N                     seed the random numbers
  quit";

	/// <summary>
	/// The slice index 0 to 9 read at the last frame, or -1 while no wheel and pin are active, so
	/// the first reading after the wheel appears reports no contact.
	/// </summary>
	static int lastPeg = -1;
	/// <summary>
	/// Set only by two-player drags; while it is non-null, Drag and Release send pointer events to
	/// it instead of setting mouse state.
	/// </summary>
	static MonoBehaviour dragHandler;
	/// <summary>
	/// True from the mouse press in a one-player Drag until Release lets go.
	/// </summary>
	static bool mouseHeld;
	/// <summary>
	/// The last pointer position in screen pixels; Release ends a drag or a mouse hold here.
	/// </summary>
	static Vector2 pointer;
	/// <summary>
	/// Set when a scene is built and consumed by Frames, which then runs one extra frame.
	/// </summary>
	static bool sceneLoaded;

	static void Main ()
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		// Hooked before the first load, so every later load is built and flagged the same way,
		// including loads the game scripts start.
		Engine.sceneBuilder = name => {
			Scenes.Build (name);
			sceneLoaded = true;
		};
		Engine.LoadScene ("MainMenu");
		Frames (1);
		Show ();
		string line;
		// Ends on a quit request from a command or from the game, or when input runs out.
		while (!Engine.quitRequested && (line = Console.ReadLine ()) != null) {
			var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped with no echo and no frames.
			if (words.Length == 0 || words[0].StartsWith ("#")) {
				continue;
			}
			Console.WriteLine ("> " + line);
			try {
				Run (words);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException || e is OverflowException) {
				Console.WriteLine ("  ? " + e.Message + " (type help)");
			}
			Show ();
		}
		// Show after quitting only flushes the printed lines, because it returns before drawing
		// the screen.
		Engine.Quit ();
		Show ();
	}

	static void Run (string[] words)
	{
		switch (words[0]) {
		case "press":
			// Every word after the handler forms one argument, so "press BuyOrUseBow 2" calls
			// BuyOrUseBow with "2".
			Press (words[1], words.Length > 2 ? string.Join (" ", words.Skip (2)) : null);
			Frames (1);
			break;
		case "drag":
			Drag (Point (words, 1), Point (words, 3), words.Length > 5 && words[5] == "hold");
			break;
		case "release":
			Release ();
			break;
		case "escape":
			Input.PressKey (KeyCode.Escape);
			Frames (1);
			break;
		case "wait":
			// Seconds become whole frames. With a frame time of 0.02 s, wait 1.5 runs 75 frames,
			// and wait 0.01 gives 0.5, which Math.Round takes to 0, so no frame runs.
			Frames ((int)Math.Round (float.Parse (words[1], CultureInfo.InvariantCulture) / Engine.frameTime));
			break;
		case "hit":
			Hit (words[1]);
			Frames (1);
			break;
		case "seed":
			// Runs no frame; the frames of later commands draw from the new sequence.
			UnityEngine.Random.InitState (int.Parse (words[1]));
			break;
		case "quit":
			Engine.quitRequested = true;
			break;
		default:
			Console.WriteLine (help);
			break;
		}
	}

	/// <summary>
	/// Reads the words at positions at and at + 1 as x and y with the invariant culture, so a
	/// decimal point parses whatever the machine's locale.
	/// </summary>
	static Vector2 Point (string[] words, int at) => new Vector2 (float.Parse (words[at], CultureInfo.InvariantCulture), float.Parse (words[at + 1], CultureInfo.InvariantCulture));

	static void Frames (int count)
	{
		for (int i = 0; i < count && !Engine.quitRequested; i++) {
			Engine.Frame ();
			PinContacts ();
			// A new scene runs its first frame, where Start is called, before the screen is shown.
			if (sceneLoaded) {
				sceneLoaded = false;
				// For example, a press that loads GameOnePlayer runs two frames instead of one.
				count++;
			}
		}
	}

	/// <summary>The wheel's pin leaves a peg each time the wheel turns past one, as the physics engine would report.</summary>
	static void PinContacts ()
	{
		var wheel = Engine.ActiveComponents<SpinWheel> ().FirstOrDefault ();
		var pin = Engine.ActiveComponents<SpiningWheelPinScript> ().FirstOrDefault ();
		if (wheel == null || pin == null) {
			// Resetting here means that reopening the wheel starts with no stale peg.
			lastPeg = -1;
			return;
		}
		// Each 36-degree slice is one peg: z = 100 gives 2 and z = 359 gives 9. The % 10 folds an
		// angle of exactly 360 back to 0.
		int peg = (int)(wheel.transform.eulerAngles.z / 36) % 10;
		// Reports one exit per frame, from the previous peg only, even when the wheel passed
		// several pegs in that frame.
		if (lastPeg != -1 && peg != lastPeg) {
			Engine.Collide (pin.gameObject, wheel.transform.Find ("Peg" + lastPeg).GetComponent<Collider2D> (), "OnCollisionExit2D");
		}
		lastPeg = peg;
	}

	static void Press (string handler, string arg)
	{
		// The argument must be true or false.
		if (handler.EndsWith (".SetActive")) {
			var name = handler.Substring (0, handler.Length - ".SetActive".Length);
			// Takes the first object with exactly that name, in Engine.AllObjects order.
			var target = Engine.AllObjects ().FirstOrDefault (g => g.name == name);
			if (target == null) {
				Console.WriteLine ("  no object named " + name);
			} else {
				target.SetActive (bool.Parse (arg));
			}
			return;
		}
		// A hidden or locked button does not call its handler.
		var click = (handler + " " + arg).Trim ();
		// The key has the same form ButtonObj records, for example "BuyOrUseBow 2"; with no
		// argument it is just the handler name.
		var buttons = Scenes.onClick.Where (c => c.click == click).Select (c => c.button).ToList ();
		// A handler that no button records is never refused. A handler that several buttons call
		// is allowed while any one of them is interactable and active in the hierarchy.
		if (buttons.Count > 0 && !buttons.Any (b => b.interactable && b.gameObject.activeInHierarchy)) {
			Console.WriteLine ("  the button that calls " + click + " is hidden or locked");
			return;
		}
		foreach (var component in Engine.ActiveComponents<MonoBehaviour> ()) {
			var method = component.GetType ().GetMethod (handler);
			// DeclaringType must be the component's own type, so inherited methods never match,
			// and methods with more than one parameter are skipped. The first matching active
			// component wins.
			if (method != null && method.DeclaringType == component.GetType () && method.GetParameters ().Length <= 1) {
				var parameters = method.GetParameters ();
				// The argument is converted to the parameter type, so "2" becomes int 2. A missing
				// argument for a value-type parameter throws InvalidCastException, which Main
				// reports.
				Engine.Send (component, handler, parameters.Length == 0 ? null : Convert.ChangeType (arg, parameters[0].ParameterType, CultureInfo.InvariantCulture));
				return;
			}
		}
		Console.WriteLine ("  no active button calls " + handler);
	}

	/// <summary>One player: mouse frames that PlayerControl reads. Two players: drag events to the handler on the pointer's side.</summary>
	static void Drag (Vector2 from, Vector2 to, bool hold)
	{
		Release ();
		if (GameUIControl.isMultiplayer && Engine.sceneName == "GameOnePlayer") {
			if (Time.timeScale == 0) {
				Console.WriteLine ("  a menu covers the screen");
				return;
			}
			// The 800-pixel width splits at x = 400: the left half gives -1 and the right half
			// gives 1.
			int side = from.x < Screen.width / 2f ? -1 : 1;
			// The drag goes to the handler whose world x has that sign; a handler at x = 0 never
			// matches.
			dragHandler = Engine.ActiveComponents<IBeginDragHandler> ().OfType<MonoBehaviour> ().FirstOrDefault (h => Math.Sign (h.transform.position.x) == side);
			if (dragHandler == null) {
				Console.WriteLine ("  nothing to drag there");
				return;
			}
			// Safely turns exceptions from game code into printed lines, so the command loop
			// carries on.
			Safely (() => ((IBeginDragHandler)dragHandler).OnBeginDrag (new PointerEventData { position = from }));
			Frames (1);
		} else {
			Input.SetMouse (from, true);
			mouseHeld = true;
			Frames (1);
		}
		// Ten steps to the end point, then two frames held there.
		for (int i = 1; i <= 12; i++) {
			// For example, from (100, 100) to (300, 100): step 1 is at 120, and steps 10 to 12 are
			// all at 300.
			pointer = from + (to - from) * (Math.Min (i, 10) / 10f);
			if (dragHandler != null) {
				Safely (() => ((IDragHandler)dragHandler).OnDrag (new PointerEventData { position = pointer }));
			} else {
				Input.SetMouse (pointer, true);
			}
			Frames (1);
		}
		// A plain drag takes 14 frames: the press, 12 steps and the release.
		if (!hold) {
			Release ();
		}
	}

	static void Release ()
	{
		// With nothing held, Release does nothing and runs no frame.
		if (dragHandler != null) {
			// The field is cleared before OnEndDrag runs, so the next Drag or Release sees no drag
			// in progress.
			var handler = dragHandler;
			dragHandler = null;
			Safely (() => ((IEndDragHandler)handler).OnEndDrag (new PointerEventData { position = pointer }));
			Frames (1);
		} else if (mouseHeld) {
			mouseHeld = false;
			Input.SetMouse (pointer, false);
			Frames (1);
		}
	}

	static void Safely (Action action)
	{
		try {
			action ();
		} catch (Exception e) {
			Engine.Print ("exception: " + e.GetType ().Name + ": " + e.Message);
		}
	}

	static void Hit (string path)
	{
		// Picks the newest flying projectile: one with an enabled collider and the highest
		// instance id.
		var projectile = Engine.ActiveComponents<ArrowScript> ().Where (a => a.GetComponent<BoxCollider2D> ().enabled).OrderBy (a => a.GetInstanceID ()).LastOrDefault ();
		// Takes the first enabled collider whose path fits. A one-name pattern such as Head takes
		// the first such object anywhere.
		var target = Engine.ActiveComponents<Collider2D> ().FirstOrDefault (c => c.enabled && Matches (PathOf (c.gameObject), path));
		if (projectile == null || target == null) {
			Console.WriteLine (projectile == null ? "  no projectile is flying" : "  no collider at " + path);
			return;
		}
		// The player's active shield surrounds the player, so an enemy projectile meets it first.
		var player = Engine.ActiveComponents<PlayerControl> ().FirstOrDefault ();
		// Only enemy projectiles are redirected, and only when they meet a direct child of the
		// player such as Head or Body.
		if (!projectile.isPlayerArrow && player != null && player.shield.activeInHierarchy && target.transform.parent == player.transform) {
			target = player.shield.GetComponent<Collider2D> ();
		}
		Console.WriteLine ("  " + projectile.name + " meets " + PathOf (target.gameObject));
		Engine.Collide (projectile.gameObject, target, "OnCollisionEnter2D");
	}

	/// <summary>
	/// Joins names from the root down, for example Enemies/Archer/Head.
	/// </summary>
	static string PathOf (GameObject obj) => obj.transform.parent == null ? obj.name : PathOf (obj.transform.parent.gameObject) + "/" + obj.name;

	/// <summary>The last part names the object; earlier parts name some of its parents, in order.</summary>
	static bool Matches (string path, string pattern)
	{
		var parts = path.ToLower ().Split ('/');
		var wanted = pattern.ToLower ().Split ('/');
		if (parts.Last () != wanted.Last ()) {
			return false;
		}
		int at = 0;
		foreach (var part in wanted.Take (wanted.Length - 1)) {
			// Each parent part must occur after the previous one and before the object's own name.
			// For path Enemies/Archer/Head and pattern enemies/head, enemies is at 0, so at
			// becomes 1, and 1 is below 3, so the path matches.
			at = Array.IndexOf (parts, part, at) + 1;
			if (at == 0 || at >= parts.Length) {
				return false;
			}
		}
		return true;
	}

	static void Show ()
	{
		// Identical lines collapse into one with a count, in the order they first appeared.
		foreach (var line in Engine.printed.GroupBy (l => l)) {
			Console.WriteLine ("  " + line.Key + (line.Count () > 1 ? " (x" + line.Count () + ")" : ""));
		}
		Engine.printed.Clear ();
		if (Engine.quitRequested) {
			return;
		}
		Console.WriteLine ("scene " + Engine.sceneName + (Time.timeScale == 0 ? ", time stopped" : ""));
		var canvas = GameObject.Find ("Canvas");
		// Each active direct child of Canvas is one panel line, listing the objects active in the
		// hierarchy beneath it.
		foreach (var panel in Enumerable.Range (0, canvas.transform.childCount).Select (i => canvas.transform.GetChild (i).gameObject).Where (p => p.activeSelf)) {
			var parts = new List<string> ();
			foreach (var obj in panel.Tree ().Skip (1).Where (g => g.activeInHierarchy)) {
				// Each object shows only its first match, in the order Text, Button, Image,
				// RawImage.
				if (obj.GetComponent<Text> () is Text text) {
					parts.Add (obj.name + "=\"" + text.text + "\"" + (text.color.ToString () == "green" ? " (green)" : ""));
				} else if (obj.GetComponent<Button> () is Button button) {
					parts.Add (obj.name + (button.interactable ? "" : " (locked)"));
				} else if (obj.GetComponent<Image> () is Image image) {
					parts.Add (obj.name + (image.sprite != null ? "[" + image.sprite.name + "]" : ""));
				} else if (obj.GetComponent<RawImage> () is RawImage raw) {
					parts.Add (obj.name + "[" + (raw.texture == null ? "" : raw.texture.name) + "]");
				}
			}
			Console.WriteLine ("[" + panel.name + "] " + string.Join (", ", parts));
		}
		if (Engine.sceneName == "GameOnePlayer") {
			World ();
		}
	}

	static void World ()
	{
		var player = Engine.ActiveComponents<PlayerControl> ().First ();
		Console.WriteLine ("player health " + player.health + ", bar " + player.fillBar.transform.localScale.x.ToString ("0.00") + (PlayerControl.isAlive ? "" : " (fallen)") + (player.shield.activeSelf ? ", shield on" : "") + ", deals " + PlayerControl.damageToDeal);
		foreach (var enemy in Engine.ActiveComponents<EnemyControl> ()) {
			Console.WriteLine ("enemy " + enemy.name + " health " + enemy.health + (enemy.isAlive ? "" : " (fallen)") + ", deals " + EnemyControl.damageToDeal);
		}
		var shown = new[] { "Ice", "HealEffect", "BombEffect", "HeadshotText", "PlayerHeadshotText", "ShieldPickup", "HealthPickup", "FreezePickup" }
			.Select (GameObject.Find).Where (g => g != null).Select (g => g.name + " at " + (Vector2)g.transform.position).ToList ();
		int dots = Engine.ActiveObjects ().Count (g => g.name.StartsWith ("Dot"));
		if (dots > 0) {
			shown.Add (dots + " trajectory dots");
		}
		shown.AddRange (Engine.ActiveComponents<PlatformController> ().Select (p => p.name + " at " + (Vector2)p.transform.position + " turned " + p.transform.eulerAngles.z.ToString ("0")));
		Console.WriteLine ("showing: " + string.Join (", ", shown));
		var projectile = Engine.ActiveComponents<ArrowScript> ().OrderBy (a => a.GetInstanceID ()).LastOrDefault ();
		if (projectile != null) {
			var body = projectile.GetComponent<Rigidbody2D> ();
			// The checks run in order: a parent means stuck, a kinematic body means still on the
			// bow, an enabled collider means flying, and anything else means falling.
			var state = projectile.transform.parent != null ? "stuck in " + PathOf (projectile.transform.parent.gameObject)
				: body.isKinematic ? "on the string" : projectile.GetComponent<BoxCollider2D> ().enabled ? "flying with force " + body.velocity : "falling";
			Console.WriteLine ("newest projectile " + projectile.name + " " + state);
		}
	}
}
