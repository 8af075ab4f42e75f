/*
 * Builds each example scene from its json data through Session and checks what the list, the
 * detail column and the popup show after each command: titles, detail texts and their underscore
 * spacers, clips or opened links, and which optional boxes are hidden. A spacer holds one
 * underscore line for each line its matching text takes, so a resize that changes a column's width
 * changes the expected spacer. Rows and popup buttons are addressed by object name with an index
 * in brackets.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// Each app's main menu content and popup, filled from the example's shipped data.
/// </summary>
public class ContentTests
{
	/// <summary>
	/// Collects, in hierarchy order, the text of every Text under ListContent whose object has the
	/// given name, so one name yields one entry per row that has such a child.
	/// </summary>
	static string[] Rows(Session session, string name)
	{
		return session["ListContent"].GetComponentsInChildren<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
	}

	[Fact]
	public void KinPCMenuListsTheNamedTargetsAndFillsTheDetailOfAPickedRow()
	{
		// The first three frames run before any row is read, and the row asserts below rely on the
		// list being built by then.
		Session session = new Session("kinpc", "frames 3");
		Assert.Equal(new[] { "Elbow Flexion", "Shoulder Horizontal Abduction with the Elbow Extended" }, Rows(session, "RowTitle"));
		// The long second title wraps to two lines, so its spacer has two underscore lines, while
		// the short first title takes one.
		Assert.Equal(new[] { "_", "_\n_" }, Rows(session, "RowSpacer"));

		// ListItem[1] is the second row, and thirty frames give the slide to the detail time to
		// finish before its texts are read.
		session.Run("call ListItem[1] OnItemClicked", "frames 30");
		Assert.Equal("Shoulder Horizontal Abduction with the Elbow Extended", session.Text("DetailTitle"));
		Assert.Equal("Shoulder Horizontal Abduction with the Elbow Extended", session.Get<InputField>("DetailTitleField").text);
		Assert.Equal("Posterior deltoid\nInfraspinatus\nTeres minor", session.Text("PrimeMovers"));
		Assert.Equal("_\n_\n_", session.Text("PrimeMoversSpacer"));
		Assert.Equal("_", session.Text("GoniometerAxisSpacer"));
		Assert.Equal("0-45 degrees", session.Text("RangeOfMotion"));
		Assert.Equal("Kinesiology ProConsult/Thumbnails/shoulder_horizontal_abduction", session.Get<Image>("DetailThumbnail").sprite.name);
		Assert.True(session["PlayMovieButton"].activeSelf);
		// Only the picked row takes the default ColorBlock's pressed color as its normal color,
		// and the other row stays white.
		Assert.Equal(new Color(0.78f, 0.78f, 0.78f, 1f), session.Get<Button>("ListItem[1]").colors.normalColor);
		Assert.Equal(Color.white, session.Get<Button>("ListItem[0]").colors.normalColor);

		// PlayMovie gives the picked row's clip to MoviePlayer and starts it, and isPlaying is
		// true only because a clip is set.
		session.Run("call MenuContent PlayMovie");
		Assert.Equal("shoulder_horizontal_abduction", session.Get<VideoPlayer>("MoviePlayer").clip.name);
		Assert.True(session.Get<VideoPlayer>("MoviePlayer").isPlaying);

		// Clear empties the detail texts and hides the movie button again.
		session.Run("call MenuContent Clear");
		Assert.Equal("", session.Text("DetailTitle"));
		Assert.Equal("", session.Text("PrimeMovers"));
		Assert.False(session["PlayMovieButton"].activeSelf);
	}

	[Fact]
	public void KinPCPopupIsFilledPlaysItsMovieAndReloadsOnAScreenChange()
	{
		// The popup is opened with three calls in this order. The key ElbowFlexion selects the
		// entry the menu lists as Elbow Flexion.
		Session session = new Session("kinpc", "frames 3", "call Popup PrepareForPopupOpen", "call Popup LoadDataIntoPopup ElbowFlexion", "call Popup PopupDidOpen");
		Assert.Equal("Elbow Flexion", session.Text("PopupName"));
		// Unlike the other spacers, the name spacer holds the name itself rather than underscores.
		Assert.Equal("Elbow Flexion", session.Text("PopupNameSpacer"));
		Assert.Equal("Biceps brachii\nBrachialis\nBrachioradialis", session.Text("PopupPrimeMovers"));
		Assert.Equal("_\n_\n_", session.Text("PopupPrimeMoversSpacer"));
		Assert.Equal("_\n_", session.Text("PopupMovableArmSpacer"));
		Assert.Equal("_\n_", session.Text("PopupGoniometerAxisSpacer"));
		Assert.Equal("0-150 degrees", session.Text("PopupRangeOfMotion"));

		session.Run("call Popup PlayMovie");
		Assert.Equal("elbow_flexion", session.Get<VideoPlayer>("MoviePlayer").clip.name);

		// After a switch to landscape and three frames, the movable-arm spacer drops from two
		// lines to one, so the popup is measured again on a resize.
		session.Run("screen 1334 750", "frames 3");
		Assert.Equal("_", session.Text("PopupMovableArmSpacer"));
	}

	[Fact]
	public void MuscPCMenuListsRowsByHeightThenNameAndFillsARangeOfMotion()
	{
		Session session = new Session("muscpc", "frames 3");
		// The shoulder range comes first, then the anatomy row, the three knee ranges in name
		// order, and last the exam and ultrasound rows.
		Assert.Equal(new[] { "Shoulder: Abduction", "Anatomy", "Knee: Extension", "Knee: Flexion", "Knee: Hyperextension", "Comprehensive exam", "Ultrasound" }, Rows(session, "RowTitle"));
		// The object names show each row's kind, and an index such as RangeOfMotionItem[2] counts
		// only rows of that name: [0] is Shoulder: Abduction, [2] is Knee: Flexion and [3] is
		// Knee: Hyperextension.
		Assert.Equal(new[] { "RangeOfMotionItem", "AnatomyItem", "RangeOfMotionItem", "RangeOfMotionItem", "RangeOfMotionItem", "ExamItem", "UltrasoundItem" },
			Enumerable.Range(0, 7).Select(i => session["ListContent"].transform.GetChild(i).gameObject.name).ToArray());

		session.Run("call RangeOfMotionItem[2] OnItemClicked", "frames 30");
		Assert.Equal("Knee: Flexion", session.Text("DetailTitle"));
		// Two paragraphs with a blank line between them fill three lines, which matches the
		// three-line spacer.
		Assert.Equal("Lying face down, the patient bends the knee.\n\nKeep the hip on the table.", session.Text("Description"));
		Assert.Equal("_\n_\n_", session.Text("DescriptionSpacer"));
		Assert.Equal("Biceps femoris\nSemitendinosus\nSemimembranosus", session.Text("Muscles1"));
		// This range shows no second muscles box.
		Assert.False(session["Muscles2Spacer"].activeSelf);
		Assert.True(session["RangeOfMotionView"].activeSelf);
		Assert.False(session["AnatomyView"].activeSelf);
		// An offset of 0 means the detail column has fully slid in.
		Assert.Equal(0f, session.Rect("DetailColumn").offsetMin.x);

		session.Run("call MenuContent PlayMovie");
		// In this example the movie opens a link instead of using MoviePlayer, and the host's
		// output records the OpenURL.
		Assert.Contains("OpenURL: https://video.example/knee-flexion", session.Output.ToString());

		// Going back to the menu clears the detail and hides the range-of-motion view.
		session.Run("call Menu ShowMainMenu");
		Assert.Equal("", session.Text("DetailTitle"));
		Assert.False(session["RangeOfMotionView"].activeSelf);
	}

	[Fact]
	public void MuscPCMenuMeasuresThePickedRangeOfMotionAgainOnAResizeWithoutLeavingTheRoot()
	{
		// Shoulder: Abduction's description takes two lines in the portrait detail column.
		Session session = new Session("muscpc", "frames 3", "call RangeOfMotionItem[0] OnItemClicked", "frames 30");
		Assert.Equal("_\n_", session.Text("DescriptionSpacer"));

		// The wider landscape column fits the description on one line, so the spacer is rebuilt
		// after the resize.
		session.Run("screen 1334 750", "frames 3");
		Assert.Equal("_", session.Text("DescriptionSpacer"));

		// A resize to 760 wide while the root column shows still measures the picked range again,
		// back to two lines, and RootColumn stays at 0.
		session.Run("screen 750 1334", "frames 3", "call Menu ShowRoot", "frames 30", "screen 760 1334", "frames 30");
		Assert.Equal("_\n_", session.Text("DescriptionSpacer"));
		Assert.Equal(0f, session.Rect("RootColumn").offsetMin.x);
	}

	[Fact]
	public void MuscPCMenuShowsASingleMusclesTitleInTheFirstBoxMarksThePickedRowAndEmptiesTheMusclesOfARangeWithNone()
	{
		// Picking [0] first and [2] after it checks that the first pick leaves nothing behind.
		Session session = new Session("muscpc", "frames 3", "call RangeOfMotionItem[0] OnItemClicked", "frames 30",
			"call Menu ShowRoot", "frames 30", "call RangeOfMotionItem[2] OnItemClicked", "frames 30");
		Assert.True(session["MusclesTitle1Spacer"].activeSelf);
		// A single muscles title goes into the first box, and the second title box is hidden.
		Assert.Equal("Hamstrings", session.Text("MusclesTitle1"));
		Assert.False(session["MusclesTitle2Spacer"].activeSelf);
		Assert.False(session["Muscles2Spacer"].activeSelf);

		Color pressed = new Color(0.78f, 0.78f, 0.78f, 1f);
		// Only the current pick, [2], has the pressed color, and the earlier pick [0] is white
		// again.
		Assert.Equal(new[] { Color.white, Color.white, pressed },
			Enumerable.Range(0, 3).Select(i => session.Get<Button>("RangeOfMotionItem[" + i + "]").colors.normalColor).ToArray());

		session.Run("call Menu ShowRoot", "frames 30", "call RangeOfMotionItem[3] OnItemClicked", "frames 30");
		Assert.Equal("Knee: Hyperextension", session.Text("DetailTitle"));
		// Knee: Hyperextension has no muscles, so Muscles1 is emptied instead of keeping the
		// previous range's list.
		Assert.Equal("", session.Text("Muscles1"));
	}

	[Fact]
	public void MuscPCPopupListsItsRangesOfMotionAndShowsThePickedOne()
	{
		// LoadDataIntoPopup Knee lists the knee's ranges as RangeOfMotionButton objects, whose
		// titles are read after one frame.
		Session session = new Session("muscpc", "frames 3", "call Popup PrepareForPopupOpen", "call Popup LoadDataIntoPopup Knee", "frames 1");
		Assert.Equal(new[] { "Flexion", "Extension" }, Enumerable.Range(0, 2).Select(i => session.Text("RangeOfMotionButtonTitle[" + i + "]")).ToArray());
		Assert.Equal("Knee", session.Text("PopupTitle"));

		// Picking the second button slides PopupDetail to 0 and PopupRoot to −375. The back button
		// is shown through its CanvasGroup alpha and made clickable.
		session.Run("call RangeOfMotionButton[1] ButtonClicked", "frames 30");
		Assert.Equal("Extension", session.Text("PopupDetailTitle"));
		Assert.Equal("Seated, the patient straightens the knee.", session.Text("PopupDescription"));
		Assert.Equal(1f, session.Get<CanvasGroup>("PopupBackButton").alpha);
		Assert.True(session.Get<Button>("PopupBackButton").enabled);
		Assert.Equal(0f, session.Rect("PopupDetail").offsetMin.x);
		Assert.Equal(-375f, session.Rect("PopupRoot").offsetMin.x);

		session.Run("call Popup PlayMovie");
		Assert.Contains("OpenURL: https://video.example/knee-extension", session.Output.ToString());

		// ShowAnatomy swaps the range-of-motion view for the anatomy view inside the popup detail.
		session.Run("call Popup ShowAnatomy", "frames 30");
		Assert.True(session["PopupAnatomyView"].activeSelf);
		Assert.False(session["PopupRangeOfMotionView"].activeSelf);

		// ReturnToMain reverses the slide, then hides and disables the back button.
		session.Run("call Popup ReturnToMain", "frames 30");
		Assert.Equal(0f, session.Rect("PopupRoot").offsetMin.x);
		Assert.Equal(375f, session.Rect("PopupDetail").offsetMin.x);
		Assert.Equal(0f, session.Get<CanvasGroup>("PopupBackButton").alpha);
		Assert.False(session.Get<Button>("PopupBackButton").enabled);

		// After the popup closes, the object found as RangeOfMotionButton is no longer active in
		// the hierarchy.
		session.Run("call Popup PopupDidClose");
		Assert.False(session["RangeOfMotionButton"].activeInHierarchy);
	}

	[Fact]
	public void LowerExtremetiesPopupListsItsExamsAndShowsOnlyTheMiscFieldsAnExamHas()
	{
		// This popup lists exams as ExamButton objects instead of ranges of motion.
		Session session = new Session("lowerext", "frames 3", "call Popup PrepareForPopupOpen", "call Popup LoadDataIntoPopup Knee", "frames 1");
		Assert.Equal(new[] { "Lachman", "McMurray" }, Enumerable.Range(0, 2).Select(i => session.Text("ExamButtonTitle[" + i + "]")).ToArray());

		session.Run("call ExamButton[0] ButtonClicked", "frames 30");
		Assert.Equal("Lachman", session.Text("PopupDetailTitle"));
		Assert.Equal("Draw the shin forward while holding the thigh still.", session.Text("Maneuver"));
		// Lachman fills two misc fields, so the first two misc title spacers are active while the
		// third is hidden along with MiscSpacer2.
		Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => session["MiscTitle" + i + "Spacer"].activeSelf).ToArray());
		Assert.Equal("Compare both knees.", session.Text("MiscData1"));
		Assert.False(session["MiscSpacer2"].activeSelf);

		session.Run("call Popup PlayMovie");
		Assert.Equal("lachman", session.Get<VideoPlayer>("MoviePlayer").clip.name);

		session.Run("call Popup ReturnToMain", "frames 30", "call ExamButton[1] ButtonClicked", "frames 30");
		Assert.Equal("McMurray", session.Text("PopupDetailTitle"));
		// McMurray has no first misc field, so picking it after Lachman hides the spacer that
		// Lachman had shown.
		Assert.False(session["MiscTitle0Spacer"].activeSelf);

		session.Run("call Popup ReturnToMain", "frames 30");
		Assert.Equal(0f, session.Rect("PopupRoot").offsetMin.x);

		session.Run("call Popup PopupDidClose");
		Assert.False(session["ExamButton"].activeInHierarchy);
	}
}
