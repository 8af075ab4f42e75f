// Stand-in for the List ScrollRect asset: a ScrollRect that asks its content filler for every row
// and keeps the rows as children of its content. Written from the scripts' calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public interface IContentFiller
{
	GameObject GetListItem(int index, int itemType, GameObject item);
	int GetItemCount();
	int GetItemType(int index);
}

public class ListScrollRect : ScrollRect
{
	public IContentFiller m_contentFiller;

	[System.NonSerialized] readonly List<GameObject> m_rows = new List<GameObject>();
	[System.NonSerialized] readonly List<int> m_rowTypes = new List<int>();

	/// <summary>
	/// Asks the filler for every row, handing back the row already held for that index where the
	/// item type is the same; the rows stay active children of the content, in index order.
	/// </summary>
	public void RefreshContent()
	{
		int count = m_contentFiller.GetItemCount();
		for (int i = 0; i < count; i++)
		{
			int itemType = m_contentFiller.GetItemType(i);
			GameObject held = i < m_rows.Count && m_rowTypes[i] == itemType ? m_rows[i] : null;
			GameObject row = m_contentFiller.GetListItem(i, itemType, held);
			if (i < m_rows.Count)
			{
				if (m_rows[i] != row)
				{
					m_rows[i].SetActive(false);
					m_rows[i].transform.SetParent(null);
				}
				m_rows[i] = row;
				m_rowTypes[i] = itemType;
			}
			else
			{
				m_rows.Add(row);
				m_rowTypes.Add(itemType);
			}
			if (row.transform.parent != content)
			{
				row.transform.SetParent(content);
			}
			row.transform.SetSiblingIndex(i);
			row.SetActive(true);
		}
		while (m_rows.Count > count)
		{
			m_rows[count].SetActive(false);
			m_rows[count].transform.SetParent(null);
			m_rows.RemoveAt(count);
			m_rowTypes.RemoveAt(count);
		}
	}

	/// <summary>
	/// Nothing asks the list to build at first, so it refreshes whenever the filler's count differs
	/// from its rows.
	/// </summary>
	void LateUpdate()
	{
		if (m_contentFiller != null && m_contentFiller.GetItemCount() != m_rows.Count)
		{
			RefreshContent();
		}
	}
}
