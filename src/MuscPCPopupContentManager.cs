using UnityEngine;
using UnityEngine.Video;

using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MuscPCPopupContentManager : PopupContentManager {

	[SerializeField] Canvas m_popupCanvas;

	[SerializeField] Button m_backButton;

	[SerializeField] RectTransform m_rootPanel;
	[SerializeField] CanvasGroup m_rootCanvasGroup;
	[SerializeField] Text m_rootTitle;

	[SerializeField] RectTransform m_detailPanel;
	[SerializeField] CanvasGroup m_detailCanvasGroup;
	[SerializeField] Text m_detailTitle;

	[SerializeField] RectTransform m_anatomyView;
	[SerializeField] RectTransform m_basicRoMView;
	[SerializeField] RectTransform m_ultrasoundView;
	[SerializeField] RectTransform m_comprehensiveExamView;


	[SerializeField] ScrollRect m_basicRoMScrollView;
	[SerializeField] Image m_basicRoMThumb;

	[SerializeField] Text m_basicRoMViewpoint;
	[SerializeField] Text m_basicRoMDescription;

	[SerializeField] Text m_actionMusclesTitle1;
	[SerializeField] Text m_actionMuscles1;
	[SerializeField] Text m_actionMusclesTitle2;
	[SerializeField] Text m_actionMuscles2;

	[SerializeField] MuscPCBasicRoM[] m_basicRoMs;


	MuscPCTargetData m_data;
	private string m_currentMovieName;
	private string m_currentMovieLink;
	private VideoClip m_currentMovieClip;





	// No special configuration needs to be done, but make sure the panels are in the correct initial
	// positions, in case this is a reopening of the popup.
	public override void PrepareForPopupOpen() {
		// The root pane is pinned to fill its parent; the detail pane starts one root width to the
		// right, offscreen, so the first shift slides it in from that side.
		m_rootPanel.offsetMin = Vector2.zero;
		m_rootPanel.offsetMax = Vector2.zero;

		m_detailPanel.offsetMin = new Vector2(m_rootPanel.rect.width, 0f);
		m_detailPanel.offsetMax = new Vector2(m_rootPanel.rect.width, 0f);

		m_rootCanvasGroup.alpha = 1f;
		m_detailCanvasGroup.alpha = 0f;

		// All entries are hidden here, and LoadDataIntoPopup turns on only as many as the new data
		// has.
		foreach (MuscPCBasicRoM rom in m_basicRoMs) {
			rom.gameObject.SetActive(false);
		}
	}

	// No special behavior needs to occur when the popup opens.
	public override void PopupDidOpen() {

	}

	// When the popup closes, the basic range of motion entries that were activated for this data are hidden again.
	public override void PopupDidClose() {
		// Assumes m_data was loaded and m_basicRoMs has at least as many entries as this data's
		// ranges of motion, or indexing throws.
		for (int i = 0; i < m_data.BasicRangesOfMotion.Length; i++) {
			m_basicRoMs[i].gameObject.SetActive(false);
		}
	}



	/*
	 * The following sections handle buttons actions from the content subsections of the page.
	 */

	// To show the anatomy, only the anatomy view is enabled and the panels shift over to the detail pane.
	public void ShowAnatomy() {
		m_anatomyView.gameObject.SetActive(true);
		m_basicRoMView.gameObject.SetActive(false);
		m_ultrasoundView.gameObject.SetActive(false);
		m_comprehensiveExamView.gameObject.SetActive(false);
		// The pane shift runs even if the panes are already shifted, so repeated taps start
		// overlapping coroutines that fight over the same offsets.
		StartCoroutine(AnimateShiftPanes(true));
	}

	// To show a basic range of motion, the info panel is adjusted based on the selected ROM.
	public void ShowBasicRangeOfMotion(int index) {
		m_anatomyView.gameObject.SetActive(false);
		m_basicRoMView.gameObject.SetActive(true);
		m_ultrasoundView.gameObject.SetActive(false);
		m_comprehensiveExamView.gameObject.SetActive(false);
		// The scroll reset waits one frame so it applies after the layout rebuilt for the new
		// content.
		StartCoroutine(ResetScroll());
		StartCoroutine(AnimateShiftPanes(true));

		// index comes from SetNameAndIndex in LoadDataIntoPopup, so it stays within
		// BasicRangesOfMotion.
		MuscPCTargetData.BasicRangeOfMotion rom = m_data.BasicRangesOfMotion[index];

		// Update all texts based on the data
		m_detailTitle.text						= rom.Name;
		m_basicRoMDescription.text				= rom.Description;

		m_currentMovieName						= rom.MovieName;
		m_currentMovieLink						= rom.YoutubeLink;
		m_currentMovieClip						= rom.Movie;

		// Add the muscles of action
		ConfigureMusclesOfAction(rom);
		// Forces text generation now so cachedTextGenerator holds per-character widths before
		// spacer counting reads them.
		Canvas.ForceUpdateCanvases();

		// Adjust the parent panel heights based on the text that was added
		AssignSpacersToParentText(m_detailTitle.transform.parent.GetComponent<Text>(), m_detailTitle);
		AssignSpacersToParentText(m_basicRoMDescription.transform.parent.GetComponent<Text>(), m_basicRoMDescription);

		// Setup the thumbnail viewpoint, using a sprite loaded from resources
		m_basicRoMThumb.sprite = Resources.Load<Sprite>("Musculoskeletal ProConsult/Thumbnails/" + rom.ThumbnailName);
	}

	/// <summary>
	/// Fills the muscle lists and shows one, two or no label rows depending on how many titles the
	/// data gives.
	/// </summary>
	private void ConfigureMusclesOfAction(MuscPCTargetData.BasicRangeOfMotion rom) {

		// Add the muscles of action, but skip the labels for now
		if (rom.MusclesOfAction.Length > 0) {
			string ms1 = rom.MusclesOfAction[0];
			for (int i = 1; i < rom.MusclesOfAction.Length; i++) {
				ms1 += "\n" + rom.MusclesOfAction[i];
			}
			m_actionMuscles1.text = ms1;
		} else {
			m_actionMuscles1.text = string.Empty;
		}


		// Add the muscles of action labels depending on how many labels there are
		switch (rom.MusclesOfActionTitles.Length) {
		case 0:
			m_actionMusclesTitle1.transform.parent.gameObject.SetActive(false);
			m_actionMusclesTitle2.transform.parent.gameObject.SetActive(false);
			m_actionMuscles2.transform.parent.gameObject.SetActive(false);

			break;

		case 1:
			// In a circumstance with one label given, it means that only primary muscles exist, but there's a label for them.
			// Hide the second label and set the label as the first.
			m_actionMusclesTitle1.transform.parent.gameObject.SetActive(true);
			m_actionMusclesTitle2.transform.parent.gameObject.SetActive(false);
			m_actionMuscles2.transform.parent.gameObject.SetActive(false);

			m_actionMusclesTitle1.text = rom.MusclesOfActionTitles[0];
			break;

		case 2:
			// In a circumstance with two labels given, there are both primary and secondary muscle groups.
			m_actionMusclesTitle1.transform.parent.gameObject.SetActive(true);
			m_actionMusclesTitle2.transform.parent.gameObject.SetActive(true);
			m_actionMuscles2.transform.parent.gameObject.SetActive(true);

			m_actionMusclesTitle1.text = rom.MusclesOfActionTitles[0];
			m_actionMusclesTitle2.text = rom.MusclesOfActionTitles[1];
			if (rom.MusclesOfActionExtra.Length > 0) {
				string ms2 = rom.MusclesOfActionExtra[0];
				for (int i = 1; i < rom.MusclesOfActionExtra.Length; i++) {
					ms2 += "\n" + rom.MusclesOfActionExtra[i];
				}
				m_actionMuscles2.text = ms2;
			} else {
				m_actionMuscles2.text = string.Empty;
			}

			break;

		default:
			break;
		}
		// Second forced update so the newly set titles and muscle text have generated character
		// widths.
		Canvas.ForceUpdateCanvases();

		// Configure the titles
		AssignSpacersToParentText(m_actionMusclesTitle1.transform.parent.GetComponent<Text>(), m_actionMusclesTitle1);
		AssignSpacersToParentText(m_actionMusclesTitle2.transform.parent.GetComponent<Text>(), m_actionMusclesTitle2);

		// Configure the muscle names
		AssignSpacersToParentText(m_actionMuscles1.transform.parent.GetComponent<Text>(), m_actionMuscles1);
		AssignSpacersToParentText(m_actionMuscles2.transform.parent.GetComponent<Text>(), m_actionMuscles2);
	}

	// Exiting back to the main page just means we need to switch the panels back to the right side.
	public void ReturnToMain() {
		StartCoroutine(AnimateShiftPanes(false));
	}



	/*
	 * The following sections manage data configuration. Various setter functions allow views to be displayed
	 * simply by enabling/disabling game objects.
	 */

	public override void LoadDataIntoPopup(TargetData data) {
		m_data = (MuscPCTargetData)data;

		// Configure the main title at the top, and the right panel title such that it's large it can wrap around
		m_rootTitle.text						= m_data.Name;
		// The parent Text gets the same title so it sizes itself around the wrapped child title.
		m_rootTitle.transform.parent.GetComponent<Text>().text		= m_data.Name;

		// Since the number of basic ROMs per model isn't constant, we need to activate/deactivate based on the
		// amount of data we have, and fill in the activated ROMs with their name/index.
		for (int i = 0; i < m_data.BasicRangesOfMotion.Length; i++) {
			MuscPCTargetData.BasicRangeOfMotion rom = m_data.BasicRangesOfMotion[i];

			m_basicRoMs[i].gameObject.SetActive(true);
			m_basicRoMs[i].SetNameAndIndex(rom.Name, i);
		}
	}

	// The Youtube link for the specified movie is simply opened.
	public override void PlayMovie() {
		Application.OpenURL(m_currentMovieLink);
	}



	/*
	 * A few utility functions that handle the guts of animation and popup resizing.
	 */

	// No special behavior needs to occur when the application is resized.
	public override void ScreenDidResize() {

	}


	// The bulk of the work that's done when the set of panels is moving. The direction is either left (toward the detail
	// pane) or right (back to the main pane). It also fades the panes as appropriate, and either A) shows the back
	// button or B) disables it if the animation requires it.
	private IEnumerator AnimateShiftPanes(bool shouldMoveLeft) {
		StartCoroutine(ToggleBackButton(shouldMoveLeft));

		float width			= m_rootPanel.rect.width;

		// Moving left puts the root one width offscreen left and the detail pane at zero; moving
		// right reverses it.
		float leftPaneTarget		= shouldMoveLeft ? -width : 0f;
		float rightPaneTarget		= shouldMoveLeft ? 0f : width;


		Vector2 leftEndingMin	= new Vector2(leftPaneTarget, m_rootPanel.offsetMin.y);
		Vector2 leftEndingMax	= new Vector2(leftPaneTarget, m_rootPanel.offsetMax.y);

		Vector2 rightEndingMin	= new Vector2(rightPaneTarget, m_detailPanel.offsetMin.y);
		Vector2 rightEndingMax	= new Vector2(rightPaneTarget, m_detailPanel.offsetMax.y);

		int leftTargetAlpha		= shouldMoveLeft ? 0 : 1;
		int rightTargetAlpha	= shouldMoveLeft ? 1 : 0;

		float animationDuration	= 0.4f;
		float animationTime		= 0f;

		while (animationTime < animationDuration) {
			// We can just lerp to the right positions
			float progress = animationTime / animationDuration;

			// Each frame lerps from the current offset, not the start, with rising progress, so
			// motion eases out and reaches the target before the loop ends.
			m_rootPanel.offsetMin			= Vector2.Lerp(m_rootPanel.offsetMin, leftEndingMin, progress);
			m_rootPanel.offsetMax			= Vector2.Lerp(m_rootPanel.offsetMax, leftEndingMax, progress);

			m_detailPanel.offsetMin			= Vector2.Lerp(m_detailPanel.offsetMin, rightEndingMin, progress);
			m_detailPanel.offsetMax			= Vector2.Lerp(m_detailPanel.offsetMax, rightEndingMax, progress);


			// Use Mathf.Lerp rather than Vector2 for this because we are looking at values of 0-1
			m_rootCanvasGroup.alpha			= Mathf.Lerp(1f - leftTargetAlpha, leftTargetAlpha, progress);
			m_detailCanvasGroup.alpha		= Mathf.Lerp(1f - rightTargetAlpha, rightTargetAlpha, progress);

			// Count up the amount of time we've been animating
			animationTime += Time.deltaTime;

			// Pause execution
			yield return null;
		}

		// Snap into the correct positions in case the animation ends before we can exactly reach the targets
		m_rootPanel.offsetMin			= leftEndingMin;
		m_rootPanel.offsetMax			= leftEndingMax;

		m_detailPanel.offsetMin			= rightEndingMin;
		m_detailPanel.offsetMax			= rightEndingMax;

		m_rootCanvasGroup.alpha			= leftTargetAlpha;
		m_detailCanvasGroup.alpha		= rightTargetAlpha;
	}


	// This toggles the visibility of the back button over a duration, so the popup doesn't pop in
	// immediately after the panel swap.
	private IEnumerator ToggleBackButton(bool shouldShow) {
		// Fades from the opposite alpha, so the button fades fully even if it was already in the
		// target state.
		float targetAlpha		= shouldShow ? 1 : 0;
		float startingAlpha		= 1f - targetAlpha;

		// Grab the back button's Canvas Group, which gives easy of use and avoid creating a one for each button
		CanvasGroup backButtonGroup = m_backButton.gameObject.GetComponent<CanvasGroup>();

		float animationDuration	= 0.4f;
		float animationTime		= 0f;

		while (animationTime < animationDuration) {
			
			// Calculate the progress of the animation
			float progress = animationTime / animationDuration;

			// Lerp alpha from the start to the final state
			backButtonGroup.alpha		= Mathf.Lerp(startingAlpha, targetAlpha, progress);

			// Increment our time counter in seconds
			animationTime += Time.deltaTime;

			// Wait for the frame to complete
			yield return null;
		}
		backButtonGroup.alpha		= targetAlpha;

		// The button stays clickable until the fade in ends, and stops being clickable only after
		// the fade out finishes.
		m_backButton.enabled		= shouldShow;
	}

	// This method needs to work around one of Unity's limitations: it's hard to dynamically expand a parent's size based on its children's heights.
	// This method does so with a somewhat counterintuitive step.
	//
	// This method takes a parent view and its child, which is expected to be a Text. It figures out the size of the child, including newlines, and
	// stuffs the same number of blank lines into the parent Text. This forces the parent to be the correct size.
	//
	// It's important to note that asserting a parent's Content Size Filter to vertical preferred size or default gives incorrect size calculations.
	private void AssignSpacersToParentText(Text parent, Text child) {
		// Inactive objects are skipped, since their text has no layout and the parent should keep
		// no spacing for them.
		if (!parent.gameObject.activeSelf || !child.gameObject.activeSelf) {
			return;
		}

		// Count the width of each word in child, plus the times the word wraps
		List<float> widths		= new List<float>();

		float currentWidth		= 0f;

		for (int i = 0; i < child.text.Length; i++) {
			// Glyph widths are in screen pixels; dividing by the canvas scale factor gives canvas
			// units comparable to the parent rect width.
			currentWidth		+= child.cachedTextGenerator.characters[i].charWidth / m_popupCanvas.scaleFactor;

			if (child.text[i] == ' ') {
				widths.Add(currentWidth);
				currentWidth			= 0f;
			} else if (child.text[i] == '\n') {
				widths.Add(currentWidth);
				// -1 marks a forced line break so the wrap pass below starts a new line there.
				widths.Add(-1f);

				currentWidth			= 0f;
			}
		}

		// Adds the final word, which has no trailing space or newline.
		widths.Add(currentWidth);


		// Count the number of wraps that the child would make, using the width of the parent for the calculation
		int lineCount			= 0;

		float currentLineWidth	= 0f;
		// Dividing by the child's x scale gives the available width in the child's own units.
		float maxLineWidth		= parent.GetComponent<RectTransform>().rect.width / child.GetComponent<RectTransform>().localScale.x;
		
		for (int i = 0; i < widths.Count; i++) {
			// A word that overflows starts a new line; e.g. words 60, 60, 60 at max width 150 give
			// one wrap, so lineCount is 1.
			if (widths[i] == -1f || currentLineWidth + widths[i] > maxLineWidth) {
				lineCount += 1;
				currentLineWidth = 0;
			} 

			currentLineWidth += widths[i];
		}

		// Set the parent's text to a series of n+1 underscores separated by n newlines, where n is the line count (this includes a space for the character height itself)
		string underscores		= "_";
		for (int i = 0; i < lineCount; i++) {
			underscores			+= "\n_";
		}

		parent.text		= underscores;
	}

	private IEnumerator ResetScroll() {
		yield return null;
		m_basicRoMScrollView.verticalNormalizedPosition = 1f;
	}

}
