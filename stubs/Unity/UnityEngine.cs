// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): only the members that the
// game's scripts call, with plain behaviour, and Runtime, the part of the Unity player that the host
// (example/, tests/) drives: frames, scene builders and loads. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T FindObjectOfType<T>() where T : Component
		{
			return Runtime.FindActive<T>().FirstOrDefault();
		}

		/// <summary>
		/// Takes only a GameObject here, so a component passed in throws InvalidCastException;
		/// Unity also accepts a component and keeps its object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		internal bool kept, destroyed;
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Runtime.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			// Only the flag changes: unlike Unity, no OnEnable or OnDisable message is sent.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			// Awake runs at once even on an inactive object, and no OnEnable follows; Unity holds
			// back Awake on an inactive object until it is activated.
			Runtime.Call(c as MonoBehaviour, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		N.Quaternion localRotation = N.Quaternion.Identity;

		N.Quaternion rotation => parentTransform == null ? localRotation : N.Quaternion.Concatenate(localRotation, parentTransform.rotation);

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Turn(parentTransform.rotation, localPosition); }
			set { localPosition = parentTransform == null ? value : Turn(N.Quaternion.Inverse(parentTransform.rotation), value - parentTransform.position); }
		}

		public Vector3 forward => Turn(rotation, Vector3.forward);

		static Vector3 Turn(N.Quaternion q, Vector3 v)
		{
			N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q);
			return new Vector3(r.X, r.Y, r.Z);
		}

		// Keeps the world position and rotation, as Unity's SetParent does by default.
		public void SetParent(Transform newParent)
		{
			Vector3 worldPosition = position;
			N.Quaternion worldRotation = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = worldPosition;
			localRotation = newParent == null ? worldRotation : N.Quaternion.Concatenate(worldRotation, N.Quaternion.Inverse(newParent.rotation));
		}

		public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Math.Clamp(index, 0, parentTransform.children.Count), this);
		}

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// Euler angles in degrees, about the object's own axes.
		public void Rotate(Vector3 eulers)
		{
			const float rad = (float)(Math.PI / 180);
			localRotation = N.Quaternion.Concatenate(N.Quaternion.CreateFromYawPitchRoll(eulers.y * rad, eulers.x * rad, eulers.z * rad), localRotation);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? Turn(rotation, translation) : translation);
		}
	}

	public class RectTransform : Transform { }

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Runtime.Step(new Runtime.Routine { owner = this, body = routine });
		}

		public void Invoke(string methodName, float time)
		{
			Runtime.timers.Add((this, methodName, Time.time + time));
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Yielding this waits for the next frame here, like any value other than WWW or
	/// WaitForSeconds; Unity resumes at the end of the same frame.
	/// </summary>
	public class WaitForEndOfFrame { }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Input
	{
		// Fed by the host: the mouse and whether its button ("Fire1") is held.
		public static Vector3 mousePosition;
		public static bool held;
		internal static bool heldBefore;

		/// <summary>
		/// The button name is ignored here: every name reads the one held flag, while Unity reads
		/// the named input.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => held && !heldBefore;
		public static bool GetButton(string buttonName) => held;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Application
	{
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
	}

	public class Sprite : Object { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// The first active Camera, whatever its tag and enabled state; Unity's Camera.main takes
		/// an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();

		// The screen is the world's x/y plane seen along z.
		public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, pos.y, transform.position.z), Vector3.forward);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	// Stand-in only: a box of this size at its transform's position.
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			// The ray's direction is ignored here: a box is hit when the origin lies within its x
			// and y extent and its z distance, ahead or behind, is at most maxDistance; Unity
			// casts along the direction.
			BoxCollider box = Runtime.FindActive<BoxCollider>()
				.Where(b => Math.Abs(b.transform.position.x - ray.origin.x) <= b.size.x / 2 && Math.Abs(b.transform.position.y - ray.origin.y) <= b.size.y / 2)
				.Where(b => Math.Abs(b.transform.position.z - ray.origin.z) <= maxDistance)
				.OrderBy(b => Math.Abs(b.transform.position.z - ray.origin.z)).FirstOrDefault();
			hitInfo = new RaycastHit { transform = box?.transform };
			return box != null;
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector3 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			// Gives back the screen point unchanged and always true; Unity projects the point onto
			// the rectangle's plane through the camera and returns false when it misses.
			worldPoint = screenPoint;
			return true;
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	// Real HTTP: GET, or a form POST when a form is given.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		internal readonly Task<(string text, string error)> answer;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			answer = Send(url, form);
			Runtime.requests.Add(this);
		}

		static async Task<(string, string)> Send(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				return (await r.Content.ReadAsStringAsync(), r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (string.Empty, e.Message);
			}
		}

		public bool isDone => answer.IsCompleted;
		public string text => answer.Result.text;
		public string error => answer.Result.error;
		public void Dispose() { }
	}

	// The host's side of the player: it registers scene builders, runs frames and waits for the network.
	public static class Runtime
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
			public WWW www;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<(MonoBehaviour owner, string method, float due)> timers = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<WWW> requests = new List<WWW>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static int frameCount;

		// The components of the objects that are active in the hierarchy.
		public static IEnumerable<T> FindActive<T>() where T : Component => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>();

		public static void Reset()
		{
			objects.Clear();
			routines.Clear();
			timers.Clear();
			requests.Clear();
			LeanTween.Clear();
			Time.time = 0;
		}

		// Calls a message such as Awake, Start, Update or the editor's OnValidate, as Unity does.
		public static void Call(MonoBehaviour target, string method)
		{
			try
			{
				target?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		internal static void Step(Routine r)
		{
			routines.Remove(r);
			try
			{
				if (!r.body.MoveNext()) return;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return;
			}
			r.frame = frameCount;
			r.www = r.body.Current as WWW;
			r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			routines.Add(r);
		}

		public static void Frame(float deltaTime = 1 / 30f)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> live = FindActive<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach (MonoBehaviour b in live.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in live.Where(b => !b.gameObject.destroyed))
				Call(b, "Update");
			foreach (Routine r in routines.ToList())
				if (r.owner.gameObject.destroyed)
					routines.Remove(r);
				else if (r.frame < frameCount && Time.time >= r.until && (r.www == null || r.www.isDone))
					Step(r);
			foreach (var t in timers.ToList().Where(t => t.due <= Time.time))
			{
				timers.Remove(t);
				if (!t.owner.gameObject.destroyed) Call(t.owner, t.method);
			}
			LeanTween.Update(deltaTime);
			requests.RemoveAll(w => w.isDone);
			Input.heldBefore = Input.held;
		}

		// Runs a few frames, then more until no request is in flight, no fade runs, no short wait is pending
		// and every showing behaviour has started.
		public static void Settle()
		{
			for (int i = 0; i < 600; i++)
			{
				AnsweredFrame();
				if (i >= 2 && requests.Count == 0 && !LeanTween.busy && !routines.Any(r => r.www == null && r.until - Time.time < 1)
					&& !FindActive<MonoBehaviour>().Any(b => !b.started))
					return;
			}
		}

		public static void Wait(float seconds)
		{
			for (float end = Time.time + seconds; Time.time < end; )
				AnsweredFrame();
		}

		// The network answers in no frame time: a frame runs once the requests in flight are answered.
		static void AnsweredFrame()
		{
			Task.WhenAll(requests.Select(w => w.answer)).Wait(TimeSpan.FromSeconds(20));
			Frame();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Drops every object that DontDestroyOnLoad did not keep, then builds the scene that the host registered.
		public static void LoadScene(string sceneName)
		{
			// Runs at once, inside the call, while Unity finishes a LoadScene on the next frame;
			// dropped objects get no OnDestroy message.
			foreach (GameObject g in Runtime.objects.ToList())
			{
				Transform root = g.transform;
				while (root.parent != null) root = root.parent;
				if (!root.gameObject.kept)
				{
					g.destroyed = true;
					Runtime.objects.Remove(g);
				}
			}
			Runtime.scenes[sceneName]();
		}
	}
}
