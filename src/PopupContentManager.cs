using UnityEngine;


// This abstract class gives a unified interface for popup management code, since there's a lot of
// OS-independent code. It's used for setting up popup properties as well as notifying the main screen
// about resizes.
public abstract class PopupContentManager : MonoBehaviour, IScreenResizeListener {

	public abstract void LoadDataIntoPopup(TargetData data);
	public abstract void PlayMovie();
	public abstract void ScreenDidResize();
	public abstract void PrepareForPopupOpen();
	public abstract void PopupDidOpen();
	public abstract void PopupDidClose();

}
