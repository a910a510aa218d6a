// Stand-in for the Unity engine's modules (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.SceneManagement): camera, input and screen set by the host, PlayerPrefs in a file,
// Resources, scene loading handed to the host, bodies and colliders without physics, renderers,
// animator, audio printed by clip name, UI components and drag events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => Engine.ActiveComponents<Camera> ().FirstOrDefault (c => c.tag == "MainCamera");

		/// <summary>Orthographic mapping: the screen's height spans twice orthographicSize world units.</summary>
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			var centre = transform.position;
			return new Vector3 (centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}

	public enum KeyCode
	{
		Escape
	}

	/// <summary>Pointer and keys as the host sets them for the coming frame.</summary>
	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

		public static Vector3 mousePosition { get; private set; }

		/// <summary>
		/// The button number is ignored, so every index reads the one pointer the host sets; Unity
		/// tracks each mouse button apart.
		/// </summary>
		public static bool GetMouseButtonDown (int button) => down;
		public static bool GetMouseButton (int button) => held;
		public static bool GetMouseButtonUp (int button) => up;
		public static bool GetKeyDown (KeyCode key) => keysDown.Contains (key);

		public static void SetMouse (Vector3 position, bool pressed)
		{
			down = pressed && !held;
			up = !pressed && held;
			held = pressed;
			mousePosition = position;
		}

		public static void PressKey (KeyCode key) => keysDown.Add (key);

		internal static void EndFrame ()
		{
			down = up = false;
			keysDown.Clear ();
		}
	}

	/// <summary>Kept in PlayerPrefs.txt in the working folder, a "type, key, value" line each, so it survives launches.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> store;

		static string FilePath => Path.Combine (Directory.GetCurrentDirectory (), "PlayerPrefs.txt");

		static Dictionary<string, object> Values {
			get {
				if (store == null) {
					store = new Dictionary<string, object> ();
					if (File.Exists (FilePath)) {
						foreach (var parts in File.ReadAllLines (FilePath).Select (l => l.Split ('\t')).Where (p => p.Length == 3)) {
							store[parts[1]] = parts[0] == "int" ? int.Parse (parts[2], CultureInfo.InvariantCulture) : parts[2];
						}
					}
				}
				return store;
			}
		}

		public static int GetInt (string key) => Values.TryGetValue (key, out var v) && v is int i ? i : 0;
		public static string GetString (string key) => Values.TryGetValue (key, out var v) && v is string s ? s : "";
		public static bool HasKey (string key) => Values.ContainsKey (key);
		/// <summary>
		/// Values reach the file only through Save; Unity also writes its preferences to disk when
		/// the application quits.
		/// </summary>
		public static void SetInt (string key, int value) => Values[key] = value;
		public static void SetString (string key, string value) => Values[key] = value;

		public static void Save () => File.WriteAllLines (FilePath, Values.Select (p => (p.Value is int ? "int" : "string") + "\t" + p.Key + "\t" + p.Value));
	}

	public class TextAsset : Object
	{
		public string text { get; }

		public TextAsset (string text) => this.text = text;
	}

	/// <summary>Reads text assets from the Resources folder shipped beside the program; the extension is left out of the path, as in Unity.</summary>
	public static class Resources
	{
		/// <summary>
		/// The type argument is ignored and any found file comes back as a TextAsset; Unity returns
		/// null when the asset is not of the asked type.
		/// </summary>
		public static Object Load (string path, Type systemTypeInstance)
		{
			var full = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			var folder = Path.GetDirectoryName (full);
			var file = Directory.Exists (folder) ? Directory.GetFiles (folder).FirstOrDefault (f => Path.GetFileNameWithoutExtension (f) == Path.GetFileName (full)) : null;
			return file == null ? null : new TextAsset (File.ReadAllText (file)) { name = Path.GetFileName (full) };
		}
	}

	public static class Application
	{
		public static bool isEditor => false;

		public static void OpenURL (string url) => Engine.Print ("open URL: " + url);

		public static void Quit ()
		{
			Engine.Print ("application quit");
			Engine.quitRequested = true;
		}
	}

	/// <summary>Java calls are printed, not made.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string javaName;

		public AndroidJavaObject (string name) => javaName = name;

		public void Call (string methodName, params object[] args) => Engine.Print ("android: " + javaName + "." + methodName + "(" + string.Join (", ", args.Select (a => "\"" + a + "\"")) + ")");

		public void Dispose ()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className)
		{
		}

		public T GetStatic<T> (string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject (javaName + "." + fieldName);
	}

	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	/// <summary>No physics: keeps the values set on it; moves only when told to.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public bool isKinematic;
		public bool simulated = true;
		public float rotation;

		public void MovePosition (Vector2 position) => transform.position = position;

		public void MoveRotation (float angle)
		{
			rotation = angle;
			transform.eulerAngles = new Vector3 (0, 0, angle);
		}

		/// <summary>
		/// Velocity changes at once and isKinematic and simulated are not checked; in Unity, forces
		/// act in the physics step and a kinematic body does not respond to them.
		/// </summary>
		public void AddForce (Vector2 force, ForceMode2D mode) => velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.deltaTime / mass;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0, -9.81f);
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class EdgeCollider2D : Collider2D
	{
	}

	public class Collision2D
	{
		public Collider2D collider { get; }

		public Collision2D (Collider2D collider) => this.collider = collider;
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool enabled = true;
	}

	public class LineRenderer : Component
	{
		Vector3[] positions = new Vector3[3];

		internal override Object Copy ()
		{
			var copy = (LineRenderer)base.Copy ();
			copy.positions = (Vector3[])positions.Clone ();
			return copy;
		}

		public void SetPosition (int index, Vector3 position) => positions[index] = position;
	}

	public class Animator : Behaviour
	{
		Dictionary<int, float> layerWeights = new Dictionary<int, float> ();

		internal override Object Copy ()
		{
			var copy = (Animator)base.Copy ();
			copy.layerWeights = new Dictionary<int, float> (layerWeights);
			return copy;
		}

		/// <summary>No animation is played.</summary>
		public void Play (string stateName, int layer, float normalizedTime)
		{
		}

		public void SetLayerWeight (int layerIndex, float weight) => layerWeights[layerIndex] = weight;

		public float GetLayerWeight (int layerIndex) => layerWeights.TryGetValue (layerIndex, out var weight) ? weight : 0;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Prints each clip it plays; nothing while muted.</summary>
	public class AudioSource : Behaviour
	{
		public bool mute;

		public void PlayOneShot (AudioClip clip)
		{
			if (!mute) {
				Engine.Print ("audio: " + clip.name);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Hands the scene's name to the host, which builds it at the end of the frame.</summary>
	public static class SceneManager
	{
		public static void LoadScene (string sceneName) => Engine.RequestScene (sceneName);
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class RawImage : Behaviour
	{
		public Texture texture;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag (PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag (PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag (PointerEventData eventData);
	}
}
