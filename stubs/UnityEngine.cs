// A plain stand-in for the engine, not the engine: only the part of its API that the scripts in
// src/ and the host call. It renders nothing; the host sets the input and moves the bodies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => default;
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => ((N.Vector3)this).Length();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a, b);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Quaternion
	{
		public N.Quaternion value;
		public Quaternion(N.Quaternion value) { this.value = value; }
		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		public static Quaternion LookRotation(Vector3 forward) =>
			new Quaternion(N.Quaternion.CreateFromRotationMatrix(N.Matrix4x4.CreateWorld(N.Vector3.Zero, -(N.Vector3)forward, N.Vector3.UnitY)));
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0, 1)));
		public static Vector3 operator *(Quaternion r, Vector3 v) => N.Vector3.Transform(v, r.value);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(params float[] values) => values.Min();
		public static float Max(float a, float b) => Math.Max(a, b);
	}

	public static class Random
	{
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
	}

	/// <summary>
	/// These fields are writable here, so the host sets the frame step and screen size. In Unity,
	/// Time.deltaTime, Screen.width and Screen.height cannot be set by a script.
	/// </summary>
	public static class Time { public static float deltaTime; }
	public static class Screen { public static int width, height; }

	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public struct Touch { public TouchPhase phase; public Vector2 position; }

	public static class Input
	{
		/// <summary>
		/// Writable here so the host can feed touches and tilt. Unity's Input.touches and
		/// Input.acceleration are read-only.
		/// </summary>
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for this process, whereas Unity's PlayerPrefs are written to
		/// storage.
		/// </summary>
		static Dictionary<string, string> values = new Dictionary<string, string>();
		public static string GetString(string key) => values.GetValueOrDefault(key, "");
		public static void SetString(string key, string value) => values[key] = value;
	}

	public class Object { public virtual string name { get; set; } }

	public class GameObject : Object
	{
		// The scene.
		public static List<GameObject> all = new List<GameObject>();
		public string tag;
		public bool activeSelf = true;
		public Transform transform;
		List<Component> components = new List<Component>();

		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }
		public void SetActive(bool value) => activeSelf = value;
		public static GameObject FindGameObjectWithTag(string tag) => all.Find(o => o.tag == tag);
		public T AddComponent<T>() where T : Component, new() { T c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

		public void SendMessage(string method, object value = null)
		{
			// A method that no component defines is skipped silently here. Unity's SendMessage
			// with its default option logs an error when there is no receiver.
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>())
				m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, value == null ? null : new[] { value });
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		/// <summary>
		/// Only the getter follows the game object. Setting a component's name here changes a
		/// separate value and leaves the object's name alone, unlike Unity, where it renames the
		/// GameObject.
		/// </summary>
		public override string name => gameObject.name;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 up => rotation * Vector3.up;
	}

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { }

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		public float fieldOfView = 60;

		public Ray ScreenPointToRay(Vector3 p)
		{
			float h = MathF.Tan(fieldOfView * MathF.PI / 360);
			Vector3 d = new Vector3((p.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, (p.y / Screen.height * 2 - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = N.Vector3.Normalize(direction); }
	}

	public struct RaycastHit { public Collider collider; }

	// A ball of the radius around its object.
	public class Collider : Component { public float radius = 0.5f; }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			foreach (GameObject o in GameObject.all.Where(o => o.activeSelf))
			{
				Collider c = o.GetComponent<Collider>();
				if (c == null) continue;
				Vector3 to = o.transform.position - ray.origin;
				float along = Vector3.Dot(to, ray.direction), miss = Vector3.Dot(to, to) - along * along;
				// NaN, which fails both tests below, where the ray passes by.
				float enter = along - MathF.Sqrt(c.radius * c.radius - miss);
				if (enter >= 0 && enter <= maxDistance) { maxDistance = enter; hit.collider = c; }
			}
			return hit.collider != null;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		// Over one 0.02 s physics step, on a mass of 1.
		public void AddForce(Vector3 force) => velocity += force * 0.02f;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		// Stands for the speaker.
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine($"sound {clip.name} at volume {volumeScale:F2}");
	}

	public class Collision { public Vector3 relativeVelocity; }
}

namespace UnityEngine.UI
{
	public class Button : Behaviour { }
}
