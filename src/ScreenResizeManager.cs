using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches the screen's size and tells every registered listener when it changes, at most once a
/// frame. Listeners register in their OnEnable and leave in their OnDisable.
/// </summary>
public class ScreenResizeManager : MonoBehaviour
{
	private List<IScreenResizeListener> m_listeners = new List<IScreenResizeListener>();

	private int m_lastWidth;
	private int m_lastHeight;

	public void RegisterObjectForResizeAlert(IScreenResizeListener listener) {
		if(!m_listeners.Contains(listener)) {
			m_listeners.Add(listener);
		}
	}

	public void RemoveObjectForResizeAlert(IScreenResizeListener listener) {
		m_listeners.Remove(listener);
	}

	void Awake() {
		m_lastWidth = Screen.width;
		m_lastHeight = Screen.height;
	}

	void Update() {
		if(Screen.width == m_lastWidth && Screen.height == m_lastHeight) {
			return;
		}
		m_lastWidth = Screen.width;
		m_lastHeight = Screen.height;

		// A copy, since a listener may register or leave while it hears of the change.
		foreach(IScreenResizeListener listener in m_listeners.ToArray()) {
			listener.ScreenDidResize();
		}
	}
}
