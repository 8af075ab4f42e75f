/*
 * Abstract base for main-menu content managers, combining list filling with screen-resize alerts;
 * subclasses implement every member.
 */
using UnityEngine;


public abstract class MainMenuContentManager : MonoBehaviour, IContentFiller, IScreenResizeListener
{
    public abstract void PlayMovie();
    public abstract void Clear();
    public abstract void ScreenDidResize();
    public abstract GameObject GetListItem(int itemIndex, int itemType, GameObject obj);
    public abstract int GetItemCount();
    public abstract int GetItemType(int position);
}
