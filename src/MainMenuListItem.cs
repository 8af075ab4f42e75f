/*
 * Abstract main-menu row: Init takes an index callback, and UpdateItem sets title, line count,
 * index and selection.
 */
using UnityEngine;
using System;

public abstract class MainMenuListItem : MonoBehaviour
{
    public abstract void Init(Action<int> callback);
    public abstract void UpdateItem(string title, int numLines, int index, bool isSelected);
    public abstract void OnItemClicked();
}
