// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Unity's life cycle as the scripts in src/ rely
// on it. Written from the scripts' calls; no engine source was used. PlayerLoop (Loop.cs) runs
// the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_requiredType;
		public RequireComponent(Type requiredComponent) { m_requiredType = requiredComponent; }
	}

	public class Object
	{
		[NonSerialized] private string m_name = string.Empty;
		private static int s_lastInstanceID;
		[NonSerialized] private readonly int m_instanceID = ++s_lastInstanceID;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID() { return m_instanceID; }

		/// <summary>
		/// Copies a GameObject (or a component's GameObject) with its children and components. Each
		/// component's fields are copied, and references into the copied hierarchy point at the copies.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneObjects(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			if (source.activeSelf)
			{
				copy.m_activeSelf = false;
				copy.SetActive(true);
			}
			return (T)map[original];
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.m_activeSelf = parent == null ? false : source.activeSelf;
			copy.transform.SetParent(parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.m_components)
			{
				if (component != source.transform)
				{
					map[component] = copy.AddComponentWithoutRequirements(component.GetType());
				}
			}
			foreach (Transform child in source.transform.m_children)
			{
				CloneObjects(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					object value = field.GetValue(source);
					Array array = value as Array;
					if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					{
						Array mapped = (Array)array.Clone();
						for (int i = 0; i < mapped.Length; i++)
						{
							mapped.SetValue(Remap(array.GetValue(i), map), i);
						}
						value = mapped;
					}
					field.SetValue(copy, Remap(value, map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object reference = value as Object;
			return reference != null && map.ContainsKey(reference) ? map[reference] : value;
		}

		/// <summary>
		/// The first component of type T on an active object, subclasses included.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.s_all.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<T>().ToArray();
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		private Transform m_transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			s_all.Add(this);
			m_transform = (Transform)AddComponentWithoutRequirements(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type type in components)
			{
				if (type != typeof(RectTransform))
				{
					AddComponent(type);
				}
			}
		}

		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds the components that the type's [RequireComponent] names first; on an active object the
		/// new component wakes at once.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_requiredType) == null)
				{
					AddComponent(required.m_requiredType);
				}
			}
			Component component = AddComponentWithoutRequirements(type);
			PlayerLoop.Activate(component);
			return component;
		}

		internal Component AddComponentWithoutRequirements(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_gameObject = this;
			m_components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return m_components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return m_components.OfType<T>().ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// The components of type T on this object and its children, active objects only.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			return activeInHierarchy ? ActiveSubtree().SelectMany(o => o.m_components).OfType<T>().ToArray() : new T[0];
		}

		/// <summary>
		/// This object and every descendant reached through active children, in hierarchy order.
		/// </summary>
		internal IEnumerable<GameObject> ActiveSubtree()
		{
			yield return this;
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				if (child.gameObject.m_activeSelf)
				{
					foreach (GameObject o in child.gameObject.ActiveSubtree())
					{
						yield return o;
					}
				}
			}
		}

		/// <summary>
		/// The whole affected hierarchy is marked first, then its components hear of the change:
		/// Awake and OnEnable on activation, OnDisable (and their coroutines stopped) on deactivation.
		/// </summary>
		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
			{
				return;
			}
			bool parentActive = m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy;
			m_activeSelf = value;
			if (!parentActive)
			{
				return;
			}
			List<Component> affected = ActiveSubtree().SelectMany(o => o.m_components).ToList();
			foreach (Component component in affected)
			{
				if (value)
				{
					PlayerLoop.Activate(component);
				}
				else
				{
					PlayerLoop.Deactivate(component, true);
				}
			}
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal bool m_onEnableCalled;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
				{
					return;
				}
				m_enabled = value;
				if (value)
				{
					PlayerLoop.Activate(this);
				}
				else
				{
					PlayerLoop.Deactivate(this, false);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal int m_readyFrame;
		internal float m_readyTime;
		internal bool m_done;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine at once up to its first yield; PlayerLoop resumes it on later frames.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { m_owner = this, m_routine = routine };
			PlayerLoop.s_coroutines.Add(coroutine);
			PlayerLoop.Step(coroutine);
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in PlayerLoop.s_coroutines.Where(c => c.m_owner == this && c.m_routine == routine))
			{
				coroutine.m_done = true;
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in PlayerLoop.s_coroutines.Where(c => c.m_owner == this))
			{
				coroutine.m_done = true;
			}
		}

		/// <summary>
		/// Calls the named method, private too, once the time has passed.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			PlayerLoop.s_invokes.Add(new PlayerLoop.PendingInvoke { m_owner = this, m_method = methodName, m_time = Time.time + time });
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
		[SerializeField] private Vector3 m_localPosition;
		[SerializeField] private Vector3 m_localScale = Vector3.one;
		[SerializeField] private Vector3 m_localEulerAngles;

		public Transform parent { get { return m_parent; } }

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform newParent)
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = newParent;
			if (newParent != null)
			{
				newParent.m_children.Add(this);
			}
		}

		public void SetSiblingIndex(int index)
		{
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Math.Min(index, m_parent.m_children.Count), this);
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		/// <summary>
		/// Read back wrapped into 0 to 360, as the engine does.
		/// </summary>
		public Vector3 localEulerAngles
		{
			get { return new Vector3(Mathf.Repeat(m_localEulerAngles.x, 360f) % 360f, Mathf.Repeat(m_localEulerAngles.y, 360f) % 360f, Mathf.Repeat(m_localEulerAngles.z, 360f) % 360f); }
			set { m_localEulerAngles = value; }
		}

		/// <summary>
		/// The parent's position plus localPosition (rotation and scale are not applied).
		/// </summary>
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
		}
	}

	/// <summary>
	/// A UI object's transform: its rect is (anchorMax - anchorMin) times the parent rect's size, plus
	/// sizeDelta. A Canvas's own rect spans the screen in canvas units.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin;
		public Vector2 anchorMax;
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Vector2 sizeDelta { get { return offsetMax - offsetMin; } }

		public Rect rect
		{
			get
			{
				Canvas canvas = GetComponent<Canvas>();
				if (canvas != null)
				{
					return new Rect(0f, 0f, Screen.width / canvas.scaleFactor, Screen.height / canvas.scaleFactor);
				}
				RectTransform parentRect = parent as RectTransform;
				Rect parentSize = parentRect != null ? parentRect.rect : new Rect(0f, 0f, Screen.width, Screen.height);
				return new Rect(0f, 0f, (anchorMax.x - anchorMin.x) * parentSize.width + sizeDelta.x, (anchorMax.y - anchorMin.y) * parentSize.height + sizeDelta.y);
			}
		}
	}
}
