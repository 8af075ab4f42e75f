/// <summary>
/// Implemented by everything that lays itself out from the screen size; ScreenResizeManager calls
/// ScreenDidResize on each registered listener when the screen's size changes.
/// </summary>
public interface IScreenResizeListener
{
	void ScreenDidResize();
}
