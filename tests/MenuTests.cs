/*
 * Drives the kinpc menu through Session and follows the slide between root and detail by reading
 * column offsets and which buttons are active. The 750 by 1334 portrait screen is 375 by 667
 * canvas units. A column there is 375 wide: the detail column sits off screen at offset 375 and
 * shows at 0, when the root moves to −375. In landscape the 667 units hold both columns side by
 * side, 200 and 467 wide.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// MainMenuManager in the kinpc scene: the menu, its columns, the slide to the detail, the edge
/// swipe and the help and credits panel.
/// </summary>
public class MenuTests
{
	[Fact]
	public void ShowingAndHidingTheMenuFireTheirTriggersAndClearTheDetail()
	{
		Session session = new Session("kinpc", "frames 3", "call ListItem[0] OnItemClicked", "frames 30");
		Assert.Equal("Elbow Flexion", session.Text("DetailTitle"));

		session.Run("call Menu ShowMainMenu");
		// Showing the menu fires the ShowMenu trigger, which the animator line in the output
		// records, and clears the picked detail.
		Assert.Contains("Animator Menu: ShowMenu", session.Output.ToString());
		Assert.Equal("", session.Text("DetailTitle"));
		Assert.False(session["PlayMovieButton"].activeSelf);
		Assert.False(session["RangeOfMotion"].activeInHierarchy);

		session.Run("call Menu HideMainMenu", "frames 10");
		Assert.Contains("Animator Menu: HideMenu", session.Output.ToString());
		// Hiding the menu leaves the detail column parked off screen.
		Assert.Equal(375f, session.Rect("DetailColumn").offsetMin.x);
		Assert.True(session["CloseButton"].activeSelf);
	}

	[Fact]
	public void ANarrowScreenHasOneColumnAndAWideOneTwo()
	{
		Session session = new Session("kinpc", "frames 3");
		Assert.Equal(375f, session.Rect("RootColumn").rect.width);
		Assert.Equal(375f, session.Rect("DetailColumn").offsetMin.x);
		Assert.Equal(603f, session.Rect("DetailColumn").rect.height);
		Assert.True(session["CloseButton"].activeSelf);
		Assert.False(session["BackButton"].activeSelf);

		// In landscape both columns show, so the close button stays and the back button remains
		// hidden.
		session.Run("call ListItem[0] OnItemClicked", "frames 30", "screen 1334 750", "frames 2");
		Assert.Equal(200f, session.Rect("RootColumn").rect.width);
		Assert.Equal(0f, session.Rect("RootColumn").offsetMin.x);
		Assert.Equal(200f, session.Rect("DetailColumn").offsetMin.x);
		Assert.Equal(467f, session.Rect("DetailColumn").rect.width);
		Assert.True(session["CloseButton"].activeSelf);
		Assert.False(session["BackButton"].activeSelf);

		// Back in portrait with a row still picked, the root slides out to −375 and the back
		// button replaces the close button.
		session.Run("screen 750 1334", "frames 2");
		Assert.Equal(-375f, session.Rect("RootColumn").offsetMin.x);
		Assert.Equal(0f, session.Rect("DetailColumn").offsetMin.x);
		Assert.True(session["BackButton"].activeSelf);
		Assert.False(session["CloseButton"].activeSelf);
	}

	[Fact]
	public void APickedRowSlidesToTheDetailThroughTheClipsAndBackReturnsToTheRoot()
	{
		Session session = new Session("kinpc", "frames 3", "call ListItem[1] OnItemClicked", "frames 9");
		// After nine frames the detail column lies between its two ends, so the move is animated
		// over several frames.
		Assert.InRange(session.Rect("DetailColumn").offsetMin.x, 1f, 374f);

		session.Run("frames 20");
		Assert.Equal(0f, session.Rect("DetailColumn").offsetMin.x);
		Assert.Equal(-375f, session.Rect("RootColumn").offsetMin.x);
		Assert.Equal(0f, session.Rect("RootColumn").offsetMax.x);
		Assert.True(session["BackButton"].activeSelf);
		Assert.False(session["CloseButton"].activeSelf);

		session.Run("call Menu ShowRoot", "frames 30");
		Assert.Equal(375f, session.Rect("DetailColumn").offsetMin.x);
		Assert.Equal(0f, session.Rect("RootColumn").offsetMin.x);
		Assert.False(session["BackButton"].activeSelf);
		Assert.True(session["CloseButton"].activeSelf);
	}

	[Fact]
	public void AnEdgeSwipeReturnsToTheRootAndOneThatDriftsIsCancelled()
	{
		// The first swipe starts at x 200, away from the left edge, so the detail stays in place.
		Session session = new Session("kinpc", "frames 3", "call ListItem[0] OnItemClicked", "frames 30",
			"touch SwipeBackGesture 200 600 500 600", "frames 30");
		Assert.Equal(0f, session.Rect("DetailColumn").offsetMin.x);

		// This swipe starts at the edge but drifts 300 pixels vertically, so the gesture is
		// cancelled and the detail stays.
		session.Run("touch SwipeBackGesture 50 600 300 900", "frames 30");
		Assert.Equal(0f, session.Rect("DetailColumn").offsetMin.x);
		Assert.Equal(TouchScript.Gestures.Gesture.GestureState.Cancelled, session.Get<TouchScript.Gestures.Gesture>("SwipeBackGesture").State);

		// With only a 50-pixel drift the swipe counts, and the detail slides back out to 375.
		session.Run("touch SwipeBackGesture 50 600 300 650", "frames 30");
		Assert.Equal(375f, session.Rect("DetailColumn").offsetMin.x);
	}

	[Fact]
	public void HelpAndCreditsSlideInAndClose()
	{
		Session session = new Session("kinpc", "frames 3", "call Menu ShowHelp", "frames 1");
		RectTransform panel = session.Rect("SlideoverPanel");
		Assert.True(panel.gameObject.activeSelf);
		// After one frame the panel is active, with its bottom edge a full 667-unit screen height
		// below.
		Assert.Equal(-667f, panel.offsetMin.y);
		Assert.True(session["Help"].activeSelf);
		Assert.False(session["Credits"].activeSelf);

		session.Run("frames 30");
		Assert.Equal(0f, panel.offsetMin.y);
		// Opening help scrolls it back to the top.
		Assert.Equal(1f, session.Get<UnityEngine.UI.ScrollRect>("HelpScroll").verticalNormalizedPosition);

		session.Run("call Menu ShowCredits", "frames 30");
		Assert.True(session["Credits"].activeSelf);
		Assert.False(session["Help"].activeSelf);

		session.Run("call Menu CloseCreditsHelp", "frames 30");
		Assert.Equal(-667f, panel.offsetMin.y);
		Assert.Equal(-667f, panel.offsetMax.y);
		Assert.False(panel.gameObject.activeSelf);

		// Reopening credits five frames into a close wins: the panel ends open and active.
		session.Run("call Menu ShowHelp", "frames 30", "call Menu CloseCreditsHelp", "frames 5", "call Menu ShowCredits", "frames 40");
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(0f, panel.offsetMin.y);
		Assert.True(session["Credits"].activeSelf);

		// Closing one frame after opening still ends with the panel closed and inactive.
		session.Run("call Menu ShowHelp", "frames 1", "call Menu CloseCreditsHelp", "frames 40");
		Assert.Equal(-667f, panel.offsetMin.y);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void SlowFramesSwitchToLowEndModeWhereARowReachesTheDetailInOneFrame()
	{
		// Two hundred frames with 10 as the second number turn on low-end mode, where the same
		// count with 60 below does not.
		Session session = new Session("kinpc", "frames 200 10");
		Assert.True(session.Get<DeviceToggler>("DeviceToggler").IsUsingLowEndDevice);
		Assert.False(session["FullEffects"].activeSelf);
		Assert.True(session["LowEndEffects"].activeSelf);

		// In low-end mode the columns jump in one frame, but the back and close buttons swap only
		// a few frames later.
		session.Run("call ListItem[0] OnItemClicked", "frames 1");
		Assert.Equal(0f, session.Rect("DetailColumn").offsetMin.x);
		Assert.Equal(-375f, session.Rect("RootColumn").offsetMin.x);
		Assert.True(session["CloseButton"].activeSelf);

		session.Run("frames 4 10");
		Assert.True(session["BackButton"].activeSelf);
		Assert.False(session["CloseButton"].activeSelf);
	}

	[Fact]
	public void FastFramesKeepTheFullEffects()
	{
		Session session = new Session("kinpc", "frames 200 60");
		Assert.False(session.Get<DeviceToggler>("DeviceToggler").IsUsingLowEndDevice);
		Assert.True(session["FullEffects"].activeSelf);
	}
}
