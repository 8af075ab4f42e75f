/*
 * A menu list row that shows a title and pads a sibling Text with one underscore line per title
 * line, so the row's height follows the title. Init stores the click callback and the button
 * colours that UpdateItem later copies. A click reports the stored index, which indexes the same
 * list as the row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MuscPCMainMenuListItemBasicRoM : MainMenuListItem
{
	[SerializeField]
	private Text m_hiResLabel;

	[SerializeField]
	private Text m_labelRoot;

	[SerializeField]
	private Button m_backgroundButton;

	private int m_index;

	private ColorBlock m_normalColorBlock;

	private Action<int> m_onSelectCallback;

	private Font m_hiResFont;

	private int m_hiResFontSize;

	public override void Init(Action<int> callback)
	{
		m_onSelectCallback = callback;
		m_normalColorBlock = m_backgroundButton.colors;
		m_normalColorBlock.highlightedColor = m_normalColorBlock.normalColor;
		m_backgroundButton.colors = m_normalColorBlock;
		m_hiResFont = m_hiResLabel.font;
		m_hiResFontSize = m_hiResLabel.fontSize;
	}

	public override void UpdateItem(string title, int numLines, int index, bool isSelected)
	{
		m_hiResLabel.text = title;
		string text = "_";
		// numLines of 3 runs this loop twice and gives "_\n_\n_"; a numLines of 1 or less leaves a
		// single "_".
		for (int i = 0; i < numLines - 1; i++)
		{
			text += "\n_";
		}
		m_labelRoot.text = text;
		m_index = index;
		if (isSelected)
		{
			ColorBlock colors = m_normalColorBlock;
			colors.normalColor = m_normalColorBlock.pressedColor;
			colors.highlightedColor = m_normalColorBlock.pressedColor;
			m_backgroundButton.colors = colors;
		}
		else
		{
			m_backgroundButton.colors = m_normalColorBlock;
		}
	}

	public override void OnItemClicked()
	{
		if (m_onSelectCallback != null)
		{
			m_onSelectCallback(m_index);
		}
	}
}
