/*
 * Gives a button press feedback by shrinking its root to 95% scale and darkening its sprite, then
 * restores full scale and white on release.
 */
using UnityEngine;

public class ButtonAnimator : MonoBehaviour {

	[SerializeField] GameObject m_buttonRoot;
	[SerializeField] SpriteRenderer m_buttonSprite;

	public void ButtonPressed() {
		m_buttonRoot.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
		m_buttonSprite.color = new Color(0.35f, 0.35f, 0.35f, 1f);
	}

	public void ButtonReleased() {
		m_buttonRoot.transform.localScale = new Vector3(1f, 1f, 1f);
		m_buttonSprite.color = new Color(1f, 1f, 1f, 1f);
	}

}
