/*
 * Checks the shared scene parts through Session, or through PlayerLoop directly: the drag, pinch
 * and animated views of Model and MainCamera, the screen-sized badges, DeviceToggler, the pressed
 * button and the host's error lines. In these touch lines the first four numbers are a start and
 * an end point in pixels, and a fifth number acts as a pinch scale. A drag turns and raises Model,
 * and a pinch moves MainCamera along z from −1.2, kept between −2 and −0.6.
 */
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts every scene has: the orbiting camera, the badges, DeviceToggler, ButtonAnimator and
/// the host's own commands.
/// </summary>
public class SceneTests
{
	[Fact]
	public void ADragTurnsAndRaisesTheModelWithinItsPanAndAPinchZoomsWithinItsLimits()
	{
		Session session = new Session("lowerext", "frames 2", "touch OrbitGesture 300 600 400 700");
		Transform model = session["Model"].transform;
		// A 100-pixel drag right and up turns the model to 303.75, that is 56.25 degrees the
		// negative way, and lifts it a little.
		Assert.Equal(303.75f, model.localEulerAngles.y, 2);
		Assert.InRange(model.localPosition.y, 0.05f, 0.2f);

		// Dragging far up and then far down pushes the model's height to its lower bound of −0.8.
		session.Run("touch OrbitGesture 300 0 300 5000", "touch OrbitGesture 300 5000 300 -9000");
		Assert.Equal(-0.8f, model.localPosition.y, 3);

		Transform camera = session["MainCamera"].transform;
		// A scale of 0.5 moves the camera from −1.2 to −1.7.
		session.Run("touch OrbitGesture 300 600 300 600 0.5");
		Assert.Equal(-1.7f, camera.localPosition.z, 3);
		// Scales of 0 and −3 cannot push the camera past the far limit of −2.
		session.Run("touch OrbitGesture 300 600 300 600 0", "touch OrbitGesture 300 600 300 600 -3");
		Assert.Equal(-2f, camera.localPosition.z, 3);
		// Ten scales of 5 stop at the near limit of −0.6.
		for (int i = 0; i < 10; i++)
		{
			session.Run("touch OrbitGesture 300 600 300 600 5");
		}
		Assert.Equal(-0.6f, camera.localPosition.z, 3);
	}

	[Fact]
	public void TheModelStaysStillWhileTheMenuIsOpen()
	{
		// While the menu is open, the same drag and pinch change nothing.
		Session session = new Session("kinpc", "frames 2", "call Menu ShowMainMenu", "touch OrbitGesture 300 600 400 700 0.5");
		Assert.Equal(0f, session["Model"].transform.localEulerAngles.y);
		Assert.Equal(0f, session["Model"].transform.localPosition.y);
		Assert.Equal(-1.2f, session["MainCamera"].transform.localPosition.z, 3);

		session.Run("call Menu HideMainMenu", "touch OrbitGesture 300 600 400 700 0.5");
		Assert.Equal(303.75f, session["Model"].transform.localEulerAngles.y, 2);
		Assert.Equal(-1.7f, session["MainCamera"].transform.localPosition.z, 3);
	}

	[Fact]
	public void AnimatedViewsArriveAfterSevenTenthsOfASecondTurningTheShortWay()
	{
		// The last arguments of AnimateToView are the targets checked below: camera z −1, model
		// height 0.2 and a turn of 10 degrees.
		Session session = new Session("lowerext", "frames 2", "touch OrbitGesture 300 600 400 600",
			"call CameraController AnimateToView -1 0 0.2 0 0 10 0", "frames 10");
		Transform model = session["Model"].transform;
		// From about 304 degrees, the short way to 10 passes upward through 360, so after ten
		// frames the angle lies between 304 and 360.
		Assert.InRange(model.localEulerAngles.y, 304f, 360f);

		Vector3 turning = model.localEulerAngles;
		Vector3 zooming = session["MainCamera"].transform.localPosition;
		// Touches during the animation leave both the model and the camera unchanged.
		session.Run("touch OrbitGesture 300 600 400 700 0.5");
		Assert.Equal(turning, model.localEulerAngles);
		Assert.Equal(zooming, session["MainCamera"].transform.localPosition);

		session.Run("frames 33");
		Assert.Equal(10f, model.localEulerAngles.y, 2);
		Assert.Equal(0.2f, model.localPosition.y, 3);
		Assert.Equal(-1f, session["MainCamera"].transform.localPosition.z, 3);

		// ResetView animates back down to 0 degrees and a camera z of −1.2.
		session.Run("call CameraController ResetView", "frames 5");
		Assert.InRange(model.localEulerAngles.y, 0.5f, 9.9f);
		session.Run("frames 38");
		Assert.Equal(0f, model.localEulerAngles.y, 2);
		Assert.Equal(-1.2f, session["MainCamera"].transform.localPosition.z, 3);
	}

	[Fact]
	public void BadgesFollowTheScreenAndTheDensityAndTheAnchoredBadgeFollowsItsAnchor()
	{
		Session session = new Session("lowerext", "frames 2");
		Transform badge = session["Badge"].transform;
		Transform anchored = session["AnchoredBadge"].transform;
		float portraitWidth = badge.localScale.x;
		// The portrait left edge, used below to show that the badge grows to the left in
		// landscape.
		float portraitLeft = badge.localPosition.x - portraitWidth / 2;
		// The gap between the badge's right edge and the anchored badge's left edge, which stays
		// small and positive in both orientations.
		System.Func<float> gap = () => anchored.localPosition.x - anchored.localScale.x / 2 - (badge.localPosition.x + badge.localScale.x / 2);
		Assert.InRange(gap(), 0.001f, 0.05f);
		Assert.Equal(badge.localPosition.y, anchored.localPosition.y, 3);

		session.Run("screen 1334 750", "frames 2");
		Assert.True(badge.localScale.x > 2 * portraitWidth);
		Assert.True(badge.localPosition.x - badge.localScale.x / 2 < portraitLeft);
		Assert.InRange(gap(), 0.001f, 0.05f);
		Assert.Equal(badge.localPosition.y, anchored.localPosition.y, 3);

		float anchoredWidth = anchored.localScale.x;
		// The anchored badge's width follows the density passed: 163, half of 326, halves the
		// width, and 326 restores it.
		session.Run("call AnchoredBadge ManualUpdateDPI 163");
		Assert.Equal(anchoredWidth / 2, anchored.localScale.x, 3);
		session.Run("call AnchoredBadge ManualUpdateDPI 326");
		Assert.Equal(anchoredWidth, anchored.localScale.x, 3);
	}

	[Fact]
	public void AnElementWokenOnAScreenThatReportsNoDensityTakesItsPointsAsPixels()
	{
		// A density of 0 is a screen that reports none.
		PlayerLoop.Reset(750, 1334, 0f);
		new GameObject("Resize").AddComponent<ScreenResizeManager>();
		GameObject node = new GameObject("Element");
		// The element's fields are filled while the node is inactive, and the node is activated
		// only afterwards, so the element sets itself up with them.
		node.SetActive(false);
		AdaptableScreenSizeElement element = node.AddComponent<AdaptableScreenSizeElement>();
		element.m_screenCamera = new GameObject("Camera").AddComponent<Camera>();
		element.m_screenCamera.transform.localPosition = new Vector3(0f, 0f, -1f);
		element.m_size = new Vector2(0.5f, 100f);
		element.m_sizeIsRelative = new AdaptableScreenSizeElement.VectorBool { x = true };
		element.m_offsetIsRelative = new AdaptableScreenSizeElement.VectorBool();
		element.m_horizontalSizeBounds = new AdaptableScreenSizeElement.MinMax();
		node.SetActive(true);
		// Half of the 750-pixel width gives 375, and the 100 points are taken as 100 pixels, so
		// the scale ratio is 3.75.
		Assert.Equal(375f / 100f, node.transform.localScale.x / node.transform.localScale.y, 3);
	}

	[Fact]
	public void DeviceTogglerTurnsOnMobileObjectsAndLocksOnlyASmallScreenToPortrait()
	{
		// The default phone-sized session turns on the mobile-only objects and locks the screen to
		// portrait.
		Session phone = new Session("lowerext", "frames 1");
		Assert.True(phone["MobileOnly"].activeSelf);
		Assert.False(phone["ComputerOnly"].activeSelf);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.False(Screen.autorotateToLandscapeLeft);

		// A 2048 by 1536 screen at 132 dpi gets rotation allowed instead.
		new Session("lowerext", "screen 2048 1536 132", "frames 1");
		Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		Assert.True(Screen.autorotateToLandscapeLeft);
	}

	[Fact]
	public void AButtonShrinksAndDarkensWhilePressed()
	{
		// While pressed, the button scales to 0.95 and its sprite darkens to 0.35 grey.
		Session session = new Session("lowerext", "frames 1", "call Button ButtonPressed");
		Assert.Equal(0.95f, session["Button"].transform.localScale.x, 3);
		Assert.Equal(new Color(0.35f, 0.35f, 0.35f, 1f), session.Get<SpriteRenderer>("ButtonSprite").color);

		session.Run("call Button ButtonReleased");
		Assert.Equal(1f, session["Button"].transform.localScale.x, 3);
		Assert.Equal(Color.white, session.Get<SpriteRenderer>("ButtonSprite").color);
	}

	[Fact]
	public void LinesTheHostCannotCarryOutSaySoAndTheSessionGoesOn()
	{
		// Each bad line prints why it failed and the next line still runs. Only the two valid
		// frames lines advance Time.frameCount, which ends at 2.
		Session session = new Session("kinpc", "frames 1", "bogus", "frames x", "call Nobody PlayMovie", "call Menu Fly",
			"call Popup LoadDataIntoPopup Nobody", "call Popup PlayMovie", "show ListItem[7]", "frames 1");
		string output = session.Output.ToString();
		Assert.Contains("unknown command 'bogus'", output);
		Assert.Contains("cannot read 'frames x'", output);
		Assert.Contains("no object named 'Nobody'", output);
		Assert.Contains("Menu has no method Fly", output);
		Assert.Contains("Exception: Object reference not set", output);
		Assert.Contains("no active object 'ListItem[7]'", output);
		Assert.Equal(2, Time.frameCount);
	}
}
