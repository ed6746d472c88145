using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads PreloaderScene and runs frames in real time, carrying out the commands read from
/// standard input, one a line: show [PATH], click PATH, key KEY, wait SECONDS, load SCENE,
/// set PATH Component.field VALUE, quit. PATH is an object's name or the end of its slash path.
/// </summary>
public static class Program {
	public static void Main () {
		Scenes.Register();
		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				lines.Add(line);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		SceneManager.LoadScene("PreloaderScene");
		var clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (true) {
			Thread.Sleep(15);
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step((float)(now - last));
			last = now;
			if (now < waitUntil || !lines.TryTake(out var command)) {
				if (lines.IsCompleted) {
					return;
				}
				continue;
			}
			var words = command.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			try {
				switch (words.FirstOrDefault()) {
					case "show": Show(words.Length > 1 ? Find(words[1]).transform : null, ""); break;
					case "click": Click(words[1]); break;
					case "key": Input.Press(Enum.Parse<KeyCode>(words[1])); break;
					case "wait": waitUntil = now + double.Parse(words[1], CultureInfo.InvariantCulture); break;
					case "load": SceneManager.LoadScene(words[1]); break;
					case "set": Set(Find(words[1]), words[2], words[3]); break;
					case "quit": return;
					case null: break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			} catch (Exception exception) when (exception is IndexOutOfRangeException || exception is NullReferenceException || exception is FormatException || exception is ArgumentException) {
				Console.WriteLine("cannot " + command + ": " + (exception is NullReferenceException ? "no such object" : exception.Message));
			}
		}
	}

	static string PathOf (Transform transform) {
		return transform.parent is null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
	}

	static Transform Search (Transform transform, string path) {
		if (!transform.gameObject.activeSelf) {
			return null;
		}
		string full = PathOf(transform);
		if (full == path || full.EndsWith("/" + path)) {
			return transform;
		}
		for (int i = 0; i < transform.childCount; i++) {
			var found = Search(transform.GetChild(i), path);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>The first active object whose slash path is PATH or ends with it.</summary>
	public static GameObject Find (string path) {
		return SceneManager.GetActiveScene().GetRootGameObjects().Select(root => Search(root.transform, path)).FirstOrDefault(found => found != null)?.gameObject;
	}

	/// <summary>Clicks the button, unless it is not there, not interactable or inactive.</summary>
	public static void Click (string path) {
		var button = Find(path)?.GetComponent<Button>();
		if (button != null && button.interactable && button.gameObject.activeInHierarchy) {
			button.onClick.Invoke();
		} else {
			Console.WriteLine("no button to click: " + path);
		}
	}

	// The stand-in for the screen: the active objects with their texts, pictures and buttons.
	static void Show (Transform transform, string indent) {
		if (transform == null) {
			Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
			foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) {
				Show(root.transform, indent);
			}
			return;
		}
		if (!transform.gameObject.activeSelf) {
			return;
		}
		var line = indent + transform.name;
		var text = transform.GetComponent<Text>();
		var image = transform.GetComponent<Image>();
		var button = transform.GetComponent<Button>();
		if (text != null) {
			line += " \"" + text.text.Replace("\r", "").Replace("\n", "|") + "\"" + (text.color.Equals(Color.white) ? "" : " " + text.color);
		}
		if (image != null) {
			line += " [image " + image.sprite?.name + "]" + (image.color.Equals(Color.white) ? "" : " " + image.color);
		}
		var renderer = transform.GetComponent<Renderer>();
		if (renderer != null) {
			line += " [texture " + renderer.materials[0].GetTexture("_MainTex")?.name + "]";
		}
		if (button != null) {
			line += button.interactable ? " [button]" : " [button, disabled]";
		}
		Console.WriteLine(line);
		for (int i = 0; i < transform.childCount; i++) {
			Show(transform.GetChild(i), indent + "  ");
		}
	}

	// As the inspector would: the field path is a component's type name and its fields, dot-separated.
	static void Set (GameObject target, string fieldPath, string value) {
		var names = fieldPath.Split('.');
		var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes()).First(candidate => candidate.Name == names[0] && typeof(Component).IsAssignableFrom(candidate));
		object owner = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(target, null);
		for (int i = 1; i < names.Length - 1; i++) {
			owner = owner.GetType().GetField(names[i]).GetValue(owner);
		}
		var field = owner.GetType().GetField(names[^1]);
		field.SetValue(owner, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
	}
}
