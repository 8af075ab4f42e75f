using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Hierarchy
{
	/// <summary>
	/// The object and all its descendants, active or not, in hierarchy order.
	/// </summary>
	public static IEnumerable<GameObject> Walk(GameObject root)
	{
		yield return root;
		for (int i = 0; i < root.transform.childCount; i++)
		{
			foreach (GameObject descendant in Walk(root.transform.GetChild(i).gameObject))
			{
				yield return descendant;
			}
		}
	}

	public static Transform Child(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).gameObject.name == name)
			{
				return parent.GetChild(i);
			}
		}
		return null;
	}
}

/// <summary>
/// Does the engine's part for one scene: runs frames and turns typed lines into what a user does,
/// touches on gestures and taps on wired buttons, and prints what the scene shows.
/// </summary>
public class Host
{
	public const string Help =
		"Commands, one a line (blank lines and lines starting with # are skipped):\n" +
		"  frames N [FPS]                         run N frames at FPS (60)\n" +
		"  screen W H [DPI]                       the screen turns or resizes\n" +
		"  touch GESTURE X0 Y0 X1 Y1 [SCALE]      one touch from X0 Y0 to X1 Y1, in pixels\n" +
		"  call OBJECT METHOD [ARGS]              a button's or animation event's call\n" +
		"  show OBJECT                            the object's state\n" +
		"  texts                                  every active, non-empty Text\n" +
		"OBJECT is a GameObject's name; NAME[i] picks the i-th active one of that name.";

	class CommandException : Exception
	{
		public CommandException(string message) : base(message) { }
	}

	readonly List<GameObject> m_roots;
	readonly TextWriter m_output;

	public Host(string scene, string dataJson, TextWriter output)
	{
		m_output = output;
		m_roots = Scenes.Build(scene, dataJson);
	}

	public void Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return;
		}
		m_output.WriteLine("> " + line);
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "frames":
					float fps = words.Length > 2 ? Number(words[2]) : 60f;
					for (int i = (int)Number(words[1]); i > 0; i--)
					{
						PlayerLoop.RunFrame(1f / fps);
					}
					break;
				case "screen":
					Screen.width = (int)Number(words[1]);
					Screen.height = (int)Number(words[2]);
					Screen.dpi = words.Length > 3 ? Number(words[3]) : Screen.dpi;
					break;
				case "touch":
					TransformGesture gesture = Component<TransformGesture>(Find(words[1]));
					gesture.BeginTouch(new Vector2(Number(words[2]), Number(words[3])));
					gesture.MoveTouch(new Vector2(Number(words[4]), Number(words[5])), words.Length > 6 ? Number(words[6]) : 1f);
					gesture.EndTouch();
					break;
				case "call":
					Call(Find(words[1]), words[2], words.Skip(3).ToArray());
					break;
				case "show":
					Show(Find(words[1]));
					break;
				case "texts":
					foreach (Text text in m_roots.SelectMany(Hierarchy.Walk).Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Text>()))
					{
						if (text.text.Length > 0)
						{
							m_output.WriteLine(text.name + ": " + Escape(text.text));
						}
					}
					break;
				default:
					throw new CommandException("unknown command '" + words[0] + "'");
			}
		}
		catch (CommandException e)
		{
			m_output.WriteLine(e.Message);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			m_output.WriteLine("cannot read '" + line + "'");
		}
	}

	/// <summary>
	/// NAME picks the first active object of that name (the first inactive one where none is
	/// active); NAME[i] the i-th active one, in hierarchy order.
	/// </summary>
	public GameObject Find(string reference)
	{
		string name = reference;
		int index = -1;
		int bracket = reference.IndexOf('[');
		if (bracket > 0 && reference.EndsWith("]"))
		{
			name = reference.Substring(0, bracket);
			index = (int)Number(reference.Substring(bracket + 1, reference.Length - bracket - 2));
		}
		List<GameObject> named = m_roots.SelectMany(Hierarchy.Walk).Where(o => o.name == name).ToList();
		List<GameObject> active = named.Where(o => o.activeInHierarchy).ToList();
		if (index >= 0)
		{
			if (index >= active.Count)
			{
				throw new CommandException("no active object '" + reference + "': " + active.Count + " active objects are named '" + name + "'");
			}
			return active[index];
		}
		GameObject found = active.Concat(named).FirstOrDefault();
		if (found == null)
		{
			throw new CommandException("no object named '" + name + "'");
		}
		return found;
	}

	static T Component<T>(GameObject target)
	{
		T component = target.GetComponent<T>();
		if (component == null)
		{
			throw new CommandException(target.name + " has no " + typeof(T).Name);
		}
		return component;
	}

	/// <summary>
	/// Calls the public method of that name on the first of the object's components that has one
	/// whose parameters the arguments fill: a number for an int or a float, three for a Vector3, an
	/// object's name for a component type. An exception from the call is printed, as the console does.
	/// </summary>
	void Call(GameObject target, string methodName, string[] args)
	{
		bool named = false;
		foreach (Component component in target.GetComponents<Component>())
		{
			foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == methodName))
			{
				named = true;
				object[] values = Arguments(method.GetParameters(), args);
				if (values == null)
				{
					continue;
				}
				try
				{
					method.Invoke(component, values);
				}
				catch (TargetInvocationException e)
				{
					m_output.WriteLine("Exception: " + e.InnerException.Message);
				}
				return;
			}
		}
		throw new CommandException(named ? "cannot read the arguments of " + methodName : target.name + " has no method " + methodName);
	}

	object[] Arguments(ParameterInfo[] parameters, string[] args)
	{
		List<object> values = new List<object>();
		int next = 0;
		try
		{
			foreach (ParameterInfo parameter in parameters)
			{
				Type type = parameter.ParameterType;
				if (type == typeof(int))
				{
					values.Add(int.Parse(args[next++], CultureInfo.InvariantCulture));
				}
				else if (type == typeof(float))
				{
					values.Add(Number(args[next++]));
				}
				else if (type == typeof(Vector3))
				{
					values.Add(new Vector3(Number(args[next]), Number(args[next + 1]), Number(args[next + 2])));
					next += 3;
				}
				else if (typeof(Component).IsAssignableFrom(type))
				{
					values.Add(Find(args[next++]).GetComponent(type) ?? throw new CommandException(args[next - 1] + " has no " + type.Name));
				}
				else
				{
					return null;
				}
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			return null;
		}
		return next == args.Length ? values.ToArray() : null;
	}

	void Show(GameObject target)
	{
		Transform transform = target.transform;
		m_output.WriteLine(target.name + ": " + (target.activeInHierarchy ? "active" : target.activeSelf ? "active, under an inactive parent" : "inactive"));
		m_output.WriteLine("  position " + transform.localPosition + ", euler angles " + transform.localEulerAngles + ", scale " + transform.localScale);
		RectTransform rect = transform as RectTransform;
		if (rect != null)
		{
			m_output.WriteLine("  offsets " + rect.offsetMin + " to " + rect.offsetMax + ", rect " + rect.rect);
		}
		foreach (Component component in target.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			string state = component is Text ? "text \"" + Escape(((Text)component).text) + "\""
				: component is Image ? "sprite " + (((Image)component).sprite != null ? ((Image)component).sprite.name : "none")
				: component is SpriteRenderer ? "colour " + ((SpriteRenderer)component).color
				: component is Button ? "colour " + ((Button)component).colors.normalColor
				: component is CanvasGroup ? "alpha " + ((CanvasGroup)component).alpha.ToString("0.##", CultureInfo.InvariantCulture)
				: component is VideoPlayer ? "clip " + (((VideoPlayer)component).clip != null ? ((VideoPlayer)component).clip.name : "none") + ", playing " + ((VideoPlayer)component).isPlaying
				: component is Camera ? "field of view " + ((Camera)component).fieldOfView
				: "";
			if (component is Behaviour)
			{
				state += (state.Length > 0 ? ", " : "") + "enabled " + ((Behaviour)component).enabled;
			}
			m_output.WriteLine("  " + component.GetType().Name + ": " + state);
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static string Escape(string text)
	{
		return text.Replace("\n", "\\n");
	}
}
