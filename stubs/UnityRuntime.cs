// Stand-in for the rest of the Unity engine (UnityEngine) that the scripts call: time, input,
// screen, camera, physics, sound, PlayerPrefs, Application and downloads. Nothing is drawn or
// played: a sound played once is printed, unless its volume is 0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Player.now; } }
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 and settable by the host here, unlike Unity, where width and height
		/// are read-only and report the real screen.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Input
	{
		internal static bool mouse_up;
		internal static Vector3 mouse;
		internal static float vertical, horizontal;

		/// <summary>
		/// Only button 0 can ever report a release in this stub; Unity also reports buttons 1 and
		/// 2.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouse_up; }

		public static Vector3 mousePosition { get { return mouse; } }

		/// <summary>
		/// An axis other than these two gives 0 here, whereas Unity throws for an axis that is not
		/// set up.
		/// </summary>
		public static float GetAxis(string axisName) { return axisName == "Vertical" ? vertical : axisName == "Horizontal" ? horizontal : 0; }
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, whatever the host runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void LoadLevel(string name) { Player.next_scene = name; }

		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }

		public static void Quit() { Player.quit = true; }
	}

	/// <summary>Kept in a JSON file, as on a phone they outlive the program.</summary>
	public static class PlayerPrefs
	{
		static string path = "PlayerPrefs.json";
		static Dictionary<string, object> data;

		/// <summary>The file the host keeps them in.</summary>
		public static string file { get { return path; } set { path = value; data = null; } }

		static Dictionary<string, object> all
		{
			get { return data ??= File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>(); }
		}

		static void save() { File.WriteAllText(path, JsonConvert.SerializeObject(all)); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) { return all.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }

		public static string GetString(string key) { return all.TryGetValue(key, out object v) ? Convert.ToString(v) : ""; }

		public static void SetInt(string key, int value) { all[key] = value; save(); }

		public static void SetString(string key, string value) { all[key] = value; save(); }

		public static void DeleteAll() { all.Clear(); save(); }
	}

	public class Camera : Behaviour
	{
		const float field_of_view = 60;
		static Camera cached;
		static int cached_frame = -1;

		/// <summary>The enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				if (cached_frame != Player.frame_count || !cached || !cached.enabled)
				{
					cached = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
					cached_frame = Player.frame_count;
				}
				return cached;
			}
		}

		float focal { get { return Screen.height / 2f / (float)Math.Tan(field_of_view * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(Screen.width / 2f + l.x * focal / l.z, Screen.height / 2f + l.y * focal / l.z, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3((s.x - Screen.width / 2f) / focal, (s.y - Screen.height / 2f) / focal, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	/// <summary>A box that follows its object's position and scale, not its rotation.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 min { get { return transform.position + Vector3.Scale(transform.lossyScale, center) - half; } }
		internal Vector3 max { get { return transform.position + Vector3.Scale(transform.lossyScale, center) + half; } }
		Vector3 half { get { Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }

		internal bool overlaps(BoxCollider o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}

		internal bool holds(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x > a.x && p.x < b.x && p.y > a.y && p.y < b.y && p.z > a.z && p.z < b.z;
		}

		/// <summary>Distance along a normalized ray to where it enters the box, or -1.</summary>
		internal float enter(Vector3 o, Vector3 d)
		{
			float near = 0, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8) { if (os[i] < lo[i] || os[i] > hi[i]) return -1; continue; }
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box of an active object on the ray; a box that holds the
		/// ray's origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!b.enabled || b.holds(origin)) continue;
				float t = b.enter(origin, d);
				if (t < 0 || t > best) continue;
				best = t;
				hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = b };
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool detectCollisions = true;
	}

	public class Texture2D : Object { }

	public class Material
	{
		public Texture2D mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;

		/// <summary>
		/// Does nothing here and prints nothing, whereas Unity starts playing the clip.
		/// </summary>
		public void Play() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (volume > 0) Console.WriteLine("sound: " + clip?.name); }
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>No address that takes a form can be reached here, so its fields go nowhere.</summary>
	public class WWWForm
	{
		public void AddField(string fieldName, string value) { }
	}

	/// <summary>A download; file:// addresses are read from disk, relative ones from the program's
	/// folder. No other address can be reached here.</summary>
	public class WWW
	{
		public string text = "";
		public string error;
		byte[] bytes;

		/// <summary>
		/// Reads the whole file at once inside the constructor, so the result is ready before any
		/// yield; Unity's WWW downloads in the background.
		/// </summary>
		public WWW(string url)
		{
			if (!url.StartsWith("file://")) { error = "cannot reach " + url; return; }
			string file = url.Substring(7);
			if (!Path.IsPathRooted(file)) file = Path.Combine(AppContext.BaseDirectory, file);
			try { bytes = File.ReadAllBytes(file); text = System.Text.Encoding.UTF8.GetString(bytes); }
			catch (IOException x) { error = x.Message; }
		}

		public WWW(string url, WWWForm form) : this(url) { }

		/// <summary>
		/// Any bytes that were read give a blank texture, without being decoded; Unity builds the
		/// texture from the image data.
		/// </summary>
		public Texture2D texture { get { return bytes == null ? null : new Texture2D(); } }
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
