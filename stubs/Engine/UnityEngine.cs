// Stand-in for the Unity engine (UnityEngine), which cannot be had here: only the members that the game's
// scripts call, each doing its plain part (objects, lifecycle, coroutines, scenes, HTTP, saved settings) so
// that the scripts run. Nothing is rendered: audio prints what it plays, the rest keeps its state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		// Deep-copies the object with its children and components; fields that referred inside the original
		// are pointed at the copy.
		public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays) {
			var copies = new Dictionary<Object, Object>();
			var copy = original.Copy(copies);
			// worldPositionStays is ignored here: the copy keeps its local position, rotation and
			// scale, whereas Unity with true changes them so that the world placement stays.
			copy.transform.parent = parent;
			foreach (var component in copies.Values.OfType<Component>()) {
				for (var type = component.GetType(); type != typeof(Object); type = type.BaseType) {
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (field.GetValue(component) is Object target && copies.TryGetValue(target, out var mapped)) {
							field.SetValue(component, mapped);
						}
					}
				}
			}
			foreach (var behaviour in copies.Values.OfType<MonoBehaviour>()) {
				// Awake runs here on every copied behaviour, also on inactive objects, unlike
				// Unity, which calls it only for objects that are active.
				behaviour.Call("Awake");
			}
			return copy;
		}

		/// <summary>
		/// Acts at once and ignores anything but a GameObject, whereas Unity destroys at the end of
		/// the frame and can also remove a single component.
		/// </summary>
		public static void Destroy(Object obj) {
			(obj as GameObject)?.Kill();
		}

		public static void DontDestroyOnLoad(Object target) {
			((target as Component)?.gameObject ?? (GameObject)target).kept = true;
		}
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;

		public RectTransform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			roots.Add(this);
			// Every object gets a RectTransform here, where Unity gives a new object a plain
			// Transform.
			transform = AddComponent<RectTransform>();
		}

		public void SetActive(bool value) {
			// Only the flag changes: OnEnable and OnDisable are not called, as they would be in
			// Unity.
			activeSelf = value;
		}

		// Awake runs as soon as a component is added.
		public T AddComponent<T>() where T : Component, new() {
			// Awake is called below even on an inactive object, unlike Unity, which waits until
			// the object is active.
			var component = new T { gameObject = this };
			components.Add(component);
			(component as MonoBehaviour)?.Call("Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		internal GameObject Copy(Dictionary<Object, Object> copies) {
			var copy = new GameObject(name) { activeSelf = activeSelf, components = new List<Component>() };
			copies[this] = copy;
			foreach (var component in components) {
				var cloned = component.Clone();
				cloned.gameObject = copy;
				copy.components.Add(cloned);
				copies[component] = cloned;
			}
			copy.transform = (RectTransform)copies[transform];
			copy.transform.parentTransform = null;
			copy.transform.children = new List<Transform>();
			foreach (var child in transform.children) {
				child.gameObject.Copy(copies).transform.parent = copy.transform;
			}
			return copy;
		}

		internal void Kill() {
			foreach (var child in transform.children.ToArray()) {
				child.gameObject.Kill();
			}
			transform.parent = null;
			roots.Remove(this);
			destroyed = true;
			kept = false;
			foreach (var component in components) {
				component.destroyed = true;
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual Component Clone() => (Component)MemberwiseClone();
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent {
			get => parentTransform;
			set {
				if (parentTransform is null) {
					GameObject.roots.Remove(gameObject);
				} else {
					parentTransform.children.Remove(this);
				}
				// Local position, rotation and scale are kept, whereas Unity's parent setter
				// changes them so that the world placement stays the same.
				parentTransform = value;
				if (value is null) {
					GameObject.roots.Add(gameObject);
				} else {
					value.children.Add(this);
				}
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Only direct children match, by whole name, whereas Unity's Find also takes a path such
		/// as a/b.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(child => child.name == name);
		public Transform FindChild(string name) => Find(name);
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Runs the routine at once up to its first yield, then once a frame as Coroutine.Advance says.
		public Coroutine StartCoroutine(IEnumerator routine) {
			var coroutine = new Coroutine(this, routine);
			if (coroutine.Advance()) {
				Coroutine.running.Add(coroutine);
			}
			return coroutine;
		}

		internal void Call(string method) {
			var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (found != null) {
				Engine.Run(() => found.Invoke(this, null));
			}
		}

		internal override Component Clone() {
			var copy = (MonoBehaviour)base.Clone();
			copy.started = false;
			return copy;
		}
	}

	public class Coroutine {
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		float wakeAt;
		WWW request;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			routines.Push(routine);
		}

		// Resumes the routine when what it yielded is over: null waits a frame, WaitForSeconds its time, a WWW
		// its reply, another IEnumerator its end. False once the routine or its owner is gone.
		internal bool Advance() {
			// Only a destroyed owner stops it, whereas Unity also stops a behaviour's coroutines
			// when its object is deactivated.
			if (owner == null) {
				return false;
			}
			if (Time.time < wakeAt || request != null && !request.isDone) {
				return true;
			}
			request = null;
			try {
				while (routines.Count > 0) {
					var routine = routines.Peek();
					if (!routine.MoveNext()) {
						routines.Pop();
					} else if (routine.Current is IEnumerator inner) {
						routines.Push(inner);
					} else {
						wakeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
						request = routine.Current as WWW;
						return true;
					}
				}
			} catch (Exception exception) {
				Debug.Log(exception);
			}
			return false;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The frame loop that the engine would run: the host and the tests call Step.
	public static class Engine {
		public static void Step(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.NextFrame();
			var behaviours = new List<MonoBehaviour>();
			foreach (var root in GameObject.roots.ToArray()) {
				Collect(root, behaviours);
			}
			foreach (var behaviour in behaviours.Where(behaviour => !behaviour.started)) {
				if (behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (var behaviour in behaviours) {
				if (behaviour.gameObject.activeInHierarchy) {
					behaviour.Call("FixedUpdate");
				}
				if (behaviour.gameObject.activeInHierarchy) {
					behaviour.Call("Update");
				}
			}
			foreach (var coroutine in Coroutine.running.ToArray()) {
				if (!coroutine.Advance()) {
					Coroutine.running.Remove(coroutine);
				}
			}
			DG.Tweening.Tween.StepAll(deltaTime);
			if (SceneManager.pending != null) {
				SceneManager.Open();
			}
		}

		static void Collect(GameObject gameObject, List<MonoBehaviour> behaviours) {
			if (gameObject.activeSelf) {
				behaviours.AddRange(gameObject.components.OfType<MonoBehaviour>());
				foreach (var child in gameObject.transform.children.ToArray()) {
					Collect(child.gameObject, behaviours);
				}
			}
		}

		// A script's exception is logged and the frame goes on, as in Unity.
		internal static void Run(Action action) {
			try {
				action();
			} catch (Exception exception) {
				Debug.Log(exception is TargetInvocationException ? exception.InnerException : exception);
			}
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float time;
	}

	public enum KeyCode { Escape }

	public static class Input {
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		// The key reads as pressed during the next frame.
		public static void Press(KeyCode key) { pressed.Add(key); }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		internal static void NextFrame() {
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
	}

	public static class Screen {
		/// <summary>
		/// A fixed size, not the window's size as in Unity.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public static class Mathf {
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Max(float a, float b) => Math.Max(a, b);
	}

	public static class Random {
		static readonly System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources {
		/// <summary>
		/// Does nothing and returns nothing here, whereas Unity unloads the assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
	}

	// Saved settings, kept in a JSON file in the working directory.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.json";

		static Dictionary<string, string> Load() => File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue) => Load().TryGetValue(key, out var value) ? value : defaultValue;
		public static float GetFloat(string key, float defaultValue) => float.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value) {
			var prefs = Load();
			prefs[key] = value;
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// Public properties are written too, which Unity's JsonUtility, working on serialized
		/// fields only, leaves out.
		/// </summary>
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	// A real HTTP request: a GET, or a POST with the given headers when there is data.
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		readonly Task reply;
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone => reply.IsCompleted;
		public string text => Encoding.UTF8.GetString(bytes);

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) {
				request.Content = new ByteArrayContent(postData);
				foreach (var header in headers ?? new Dictionary<string, string>()) {
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value)) {
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			// Facebook is a stand-in here (Facebook.Unity): its picture server is not asked, and has none.
			reply = request.RequestUri.Host.EndsWith("facebook.com") ? Task.FromResult(error = "404 Not Found") : Send(request);
		}

		async Task Send(HttpRequestMessage request) {
			try {
				var response = await client.SendAsync(request).ConfigureAwait(false);
				bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception exception) {
				error = exception.Message;
			}
		}

		public Texture2D texture {
			get {
				var loaded = new Texture2D(0, 0, TextureFormat.DXT1, false);
				LoadImageIntoTexture(loaded);
				return loaded;
			}
		}

		// Only the size is read, from the PNG header; nothing is drawn.
		public void LoadImageIntoTexture(Texture2D tex) {
			if (bytes.Length >= 24) {
				tex.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				tex.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		/// <summary>
		/// Default float formatting, unlike Unity, which rounds each part to a fixed number of
		/// decimals.
		/// </summary>
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public override string ToString() => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum TextureFormat { DXT1 }

	public class Texture : Object {
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The rect and pivot are ignored, unlike Unity, where they set the part of the texture
		/// shown and its pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
	}

	public class Material : Object {
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) => textures.TryGetValue(name, out var value) ? value : null;
	}

	public class Renderer : Component {
		public Material[] materials = { new Material() };
	}

	public class Rigidbody : Component {
		public Vector3 torque;
		public void AddRelativeTorque(float x, float y, float z) { torque = new Vector3(torque.x + x, torque.y + y, torque.z + z); }
	}

	public class Camera : Component { }

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object { }

	// The stand-in's speaker is the console: each sound played is a line.
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Debug.Log("[" + name + "] plays " + clip?.name + " at volume " + volume + (loop ? ", looping" : ""));
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip) {
			Debug.Log(clip == null ? "PlayOneShot was called with a null AudioClip." : "[" + name + "] plays " + clip.name + " at volume " + volume);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
		/// <summary>
		/// Also lists objects kept by DontDestroyOnLoad, which Unity moves out of the active scene.
		/// </summary>
		public GameObject[] GetRootGameObjects() => GameObject.roots.ToArray();
	}

	public static class SceneManager {
		// What a scene file holds: the host sets one builder for each scene name.
		public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static string pending;
		static Scene active;

		// Takes effect at the end of the frame.
		public static void LoadScene(string sceneName) { pending = sceneName; }
		public static Scene GetActiveScene() => active;

		internal static void Open() {
			active.name = pending;
			pending = null;
			foreach (var root in GameObject.roots.ToArray()) {
				if (!root.kept) {
					root.Kill();
				}
			}
			if (sceneBuilders.TryGetValue(active.name, out var build)) {
				build();
			} else {
				Debug.Log("Scene " + active.name + " is not part of this project: it opens empty.");
			}
		}
	}
}

namespace UnityEngine.EventSystems {
	// The scripts import this namespace without calling into it; this type makes it exist.
	public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.UI {
	public class Graphic : Component {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Button : Component {
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		// A copied button keeps the listeners set in its scene.
		internal override Component Clone() {
			var copy = (Button)base.Clone();
			copy.onClick = new ButtonClickedEvent();
			// Listeners added by code are copied too, whereas in Unity a copy keeps only the
			// listeners set in the editor.
			copy.onClick.listeners.AddRange(onClick.listeners);
			return copy;
		}

		public class ButtonClickedEvent {
			internal readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void RemoveAllListeners() { listeners.Clear(); }
			public void Invoke() {
				foreach (var listener in listeners.ToArray()) {
					Engine.Run(listener);
				}
			}
		}
	}
}
