// Stand-in for Unity's UI package (UnityEngine.UI): Text, Button, Image, ScrollRect, InputField.
// No renderer: Text measures its characters with a fixed pitch from the font size and the canvas
// scale factor, standing in for the font renderer. Written from the scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public struct UICharInfo
	{
		public float charWidth;
	}

	public class TextGenerator
	{
		public readonly IList<UICharInfo> characters;

		internal TextGenerator(IList<UICharInfo> characters) { this.characters = characters; }
	}

	public class Text : MonoBehaviour
	{
		[SerializeField] private string m_text = string.Empty;
		public Font font;
		public int fontSize = 14;

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		/// <summary>
		/// One entry for each character of the current text, each half the font size wide in canvas
		/// pixels (canvas units times the canvas scale factor).
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				Canvas canvas = GetComponentInParent<Canvas>();
				UICharInfo[] characters = new UICharInfo[m_text.Length];
				for (int i = 0; i < characters.Length; i++)
				{
					characters[i].charWidth = fontSize * 0.5f * (canvas != null ? canvas.scaleFactor : 1f);
				}
				return new TextGenerator(characters);
			}
		}
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;

		public static ColorBlock defaultColorBlock
		{
			get { return new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f), pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f) }; }
		}
	}

	public class Button : MonoBehaviour
	{
		public ColorBlock colors = ColorBlock.defaultColorBlock;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition;

		/// <summary>
		/// Nothing scrolls by itself here, so there is no movement to stop.
		/// </summary>
		public void StopMovement() { }
	}
}
