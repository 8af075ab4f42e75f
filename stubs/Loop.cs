// Stand-in for the Unity engine's player loop, Time and Screen. The host program (example/) sets
// the screen and runs one frame at a time with a delta time of its choice; PlayerLoop calls the
// components' messages in Unity's order. Written from the scripts' use; no engine source was used.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	/// <summary>
	/// The screen's size and density are set by the host; the orientation and autorotate flags are
	/// kept as the scripts set them.
	/// </summary>
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}

	public static class PlayerLoop
	{
		internal struct PendingInvoke
		{
			public MonoBehaviour m_owner;
			public string m_method;
			public float m_time;
		}

		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
		static readonly List<Component> s_awoken = new List<Component>();

		/// <summary>
		/// Forgets every object and timer and sets the clock and screen back, for a new scene.
		/// </summary>
		public static void Reset(int screenWidth, int screenHeight, float screenDpi)
		{
			GameObject.s_all.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_awoken.Clear();
			Time.deltaTime = 0f;
			Time.time = 0f;
			Time.smoothDeltaTime = 0f;
			Time.frameCount = 0;
			Screen.width = screenWidth;
			Screen.height = screenHeight;
			Screen.dpi = screenDpi;
			Screen.orientation = ScreenOrientation.AutoRotation;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
		}

		/// <summary>
		/// One frame: Start for new components, Update, coroutines, Invoke timers, LateUpdate, then
		/// animators advance.
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.smoothDeltaTime = Time.frameCount == 1 ? deltaTime : Time.smoothDeltaTime + (deltaTime - Time.smoothDeltaTime) * 0.2f;

			foreach (Component component in Running())
			{
				if (!component.m_started)
				{
					component.m_started = true;
					Send(component, "Start");
				}
			}
			foreach (Component component in Running().Where(c => c.m_started))
			{
				Send(component, "Update");
			}
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (!coroutine.m_done && Time.frameCount >= coroutine.m_readyFrame && Time.time >= coroutine.m_readyTime)
				{
					Step(coroutine);
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
			foreach (PendingInvoke pending in s_invokes.Where(i => Time.time >= i.m_time).ToArray())
			{
				s_invokes.Remove(pending);
				Send(pending.m_owner, pending.m_method);
			}
			foreach (Component component in Running().Where(c => c.m_started))
			{
				Send(component, "LateUpdate");
			}
			foreach (Animator animator in Running().OfType<Animator>())
			{
				animator.Advance(deltaTime);
			}
		}

		static Component[] Running()
		{
			return s_awoken.Where(c => c is Behaviour && ((Behaviour)c).isActiveAndEnabled).ToArray();
		}

		/// <summary>
		/// Awake the first time the component is active in its hierarchy, then OnEnable if enabled.
		/// </summary>
		internal static void Activate(Component component)
		{
			if (!component.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!component.m_awoken)
			{
				component.m_awoken = true;
				s_awoken.Add(component);
				Send(component, "Awake");
			}
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && behaviour.isActiveAndEnabled && !component.m_onEnableCalled)
			{
				component.m_onEnableCalled = true;
				Send(component, "OnEnable");
			}
		}

		internal static void Deactivate(Component component, bool objectDeactivated)
		{
			if (objectDeactivated)
			{
				foreach (Coroutine coroutine in s_coroutines.Where(c => c.m_owner == component))
				{
					coroutine.m_done = true;
				}
			}
			if (component.m_onEnableCalled)
			{
				component.m_onEnableCalled = false;
				Send(component, "OnDisable");
			}
		}

		/// <summary>
		/// Moves a coroutine on to its next yield: null waits one frame, WaitForSeconds its time.
		/// </summary>
		internal static void Step(Coroutine coroutine)
		{
			try
			{
				if (!coroutine.m_routine.MoveNext())
				{
					coroutine.m_done = true;
					return;
				}
			}
			catch (Exception e)
			{
				coroutine.m_done = true;
				Debug.LogException(e);
				return;
			}
			WaitForSeconds wait = coroutine.m_routine.Current as WaitForSeconds;
			coroutine.m_readyFrame = Time.frameCount + 1;
			coroutine.m_readyTime = wait != null ? Time.time + wait.m_seconds : 0f;
		}

		/// <summary>
		/// Calls a message by name, private too, as the engine does; an exception is logged and the
		/// frame goes on.
		/// </summary>
		internal static void Send(Component component, string methodName)
		{
			MethodInfo method = FindMethod(component.GetType(), methodName);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo FindMethod(Type type, string methodName)
		{
			MethodInfo found;
			if (!s_methods.TryGetValue((type, methodName), out found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == 0);
				}
				s_methods[(type, methodName)] = found;
			}
			return found;
		}
	}
}
