// Stand-in for the Unity engine's transforms and maths (UnityEngine): Transform, Vector2, Vector3,
// Quaternion (kept as Euler angles), Mathf, Random, Color, Gradient and AnimationCurve, with real
// arithmetic.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Position, rotation about z and scale, relative to the parent.</summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Vector3 localEulerAngles;

		public Transform parent => parentTransform;

		public int childCount => children.Count;

		public Transform GetChild (int index) => children[index];

		public int GetSiblingIndex () => parentTransform == null ? Engine.roots.IndexOf (gameObject) : parentTransform.children.IndexOf (this);

		public Transform Find (string path)
		{
			var found = this;
			foreach (var part in path.Split ('/')) {
				found = found?.children.FirstOrDefault (c => c.name == part);
			}
			return found;
		}

		/// <summary>
		/// Keeps world position and z angle but leaves localScale as it was, so an object moved
		/// under a scaled parent changes size; Unity's SetParent, with world position kept by
		/// default, also adjusts localScale to hold the world scale.
		/// </summary>
		public void SetParent (Transform newParent)
		{
			var worldPosition = position;
			var worldAngles = eulerAngles;
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			} else {
				Engine.roots.Remove (gameObject);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add (this);
			} else if (!destroyed) {
				Engine.roots.Add (gameObject);
			}
			position = worldPosition;
			eulerAngles = worldAngles;
		}

		Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale);

		public Vector3 position {
			get {
				if (parentTransform == null) {
					return localPosition;
				}
				var p = parentTransform;
				return p.position + Vector3.RotateZ (Vector3.Scale (p.lossyScale, localPosition), p.eulerAngles.z);
			}
			set {
				if (parentTransform == null) {
					localPosition = value;
					return;
				}
				var p = parentTransform;
				var s = p.lossyScale;
				var local = Vector3.RotateZ (value - p.position, -p.eulerAngles.z);
				localPosition = new Vector3 (s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
			}
		}

		/// <summary>Kept in [0, 360) on each axis, as Unity returns them.</summary>
		public Vector3 eulerAngles {
			get => Wrap (parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles);
			set => localEulerAngles = Wrap (parentTransform == null ? value : value - parentTransform.eulerAngles);
		}

		public Quaternion rotation {
			get => Quaternion.Euler (eulerAngles);
			set => eulerAngles = value.eulerAngles;
		}

		public void Rotate (Vector3 axis, float angle) => eulerAngles += axis * angle;

		static Vector3 Wrap (Vector3 v) => new Vector3 (Mathf.Repeat (v.x, 360), Mathf.Repeat (v.y, 360), Mathf.Repeat (v.z, 360));
	}

	public class RectTransform : Transform
	{
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2 (0, 0);
		public static Vector2 up => new Vector2 (0, 1);

		public float magnitude => Mathf.Sqrt (x * x + y * y);

		public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;

		public static float Distance (Vector2 a, Vector2 b) => (a - b).magnitude;

		public static Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			var delta = target - current;
			float distance = delta.magnitude;
			return distance <= maxDistanceDelta || distance == 0 ? target : current + delta / distance * maxDistanceDelta;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static Vector2 operator - (Vector2 a) => new Vector2 (-a.x, -a.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
		public static Vector2 operator * (float d, Vector2 a) => new Vector2 (a.x * d, a.y * d);
		public static Vector2 operator / (Vector2 a, float d) => new Vector2 (a.x / d, a.y / d);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);

		public override string ToString () => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 forward => new Vector3 (0, 0, 1);

		public float magnitude => Mathf.Sqrt (x * x + y * y + z * z);

		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);

		internal static Vector3 RotateZ (Vector3 v, float degrees)
		{
			float r = degrees * Mathf.Deg2Rad;
			return new Vector3 (v.x * Mathf.Cos (r) - v.y * Mathf.Sin (r), v.x * Mathf.Sin (r) + v.y * Mathf.Cos (r), v.z);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);

		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	/// <summary>A rotation kept as its Euler angles; the game only turns objects about z.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler (Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = 0.01745329f;

		public static float Sqrt (float f) => (float)Math.Sqrt (f);
		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Cos (float f) => (float)Math.Cos (f);
		public static float Atan2 (float y, float x) => (float)Math.Atan2 (y, x);
		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp (int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static int RoundToInt (float f) => (int)Math.Round (f, MidpointRounding.ToEven);
		/// <summary>
		/// The trailing % length turns a result equal to length into 0, which Unity's Repeat, a
		/// plain clamp to [0, length], can return.
		/// </summary>
		public static float Repeat (float t, float length) => Clamp (t - (float)Math.Floor (t / length) * length, 0, length) % length;

		public static float MoveTowards (float current, float target, float maxDelta) => Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static void InitState (int seed) => random = new System.Random (seed);

		/// <summary>The upper bound is excluded for ints, as in Unity.</summary>
		public static int Range (int min, int max) => min >= max ? min : random.Next (min, max);

		/// <summary>
		/// NextDouble never reaches 1, so max itself never comes back; Unity's float Range includes
		/// max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green => new Color (0, 1, 0);
		public static Color red => new Color (1, 0, 0);
		public static Color white => new Color (1, 1, 1);
		public static Color black => new Color (0, 0, 0);

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp (t, 0, 1);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>
		/// Names green, white and black and prints others as rgb without alpha; Unity's
		/// Color.ToString prints all four channels as RGBA.
		/// </summary>
		public override string ToString () => r == 0 && g == 1 && b == 0 ? "green" : r == 1 && g == 1 && b == 1 ? "white" : r == 0 && g == 0 && b == 0 ? "black" : $"rgb({r:0.00}, {g:0.00}, {b:0.00})";
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey (Color color, float time)
		{
			this.color = color;
			this.time = time;
		}
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey (Color.white, 0), new GradientColorKey (Color.white, 1) };

		public Color Evaluate (float time)
		{
			var keys = colorKeys.OrderBy (k => k.time).ToArray ();
			if (time <= keys[0].time) {
				return keys[0].color;
			}
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys[i].time) {
					return Color.Lerp (keys[i - 1].color, keys[i].color, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
				}
			}
			return keys[keys.Length - 1].color;
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe (float time, float value, float inTangent = 0, float outTangent = 0)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	/// <summary>Hermite interpolation between keys, as Unity's curves.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) => this.keys = keys;

		public static AnimationCurve EaseInOut (float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve (new Keyframe (timeStart, valueStart), new Keyframe (timeEnd, valueEnd));

		public float Evaluate (float time)
		{
			if (time <= keys[0].time) {
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++) {
				var k0 = keys[i - 1];
				var k1 = keys[i];
				if (time <= k1.time) {
					float dt = k1.time - k0.time;
					float s = (time - k0.time) / dt;
					float s2 = s * s, s3 = s2 * s;
					return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent + (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
