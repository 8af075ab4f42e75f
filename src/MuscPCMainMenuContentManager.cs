/*
 * Fills the main menu list with entries gathered from every MuscPCTargetData in the scene, and
 * fills the detail panel when a range-of-motion entry is picked. Start hides the four detail views
 * and schedules GatherListData. GatherListData flattens each target's anatomy, range-of-motion,
 * exam and ultrasound entries into one sorted list, which GetItemCount, GetItemType and
 * GetListItem index into. A clicked range-of-motion row calls LoadBasicRangeOfMotion through the
 * callback set in InitializeListItem. Text heights are matched by writing underscore lines into
 * parent Text objects, with line counts measured from glyph widths after
 * Canvas.ForceUpdateCanvases. A resize repeats this measuring a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class MuscPCMainMenuContentManager : MainMenuContentManager
{
	/// <summary>
	/// Values double as the list item types that GetItemType returns and GetListItem and
	/// InitializeListItem cast back.
	/// </summary>
	private enum RowType
	{
		ANATOMY = 0,
		BASIC_RANGE_OF_MOTION = 1,
		COMPREHENSIVE_EXAM = 2,
		ULTRASOUND = 3
	}

	private List<RowType> m_rootListRowTypes;

	[SerializeField]
	private ListScrollRect m_listScrollRect;

	[SerializeField]
	private MainMenuListItem m_listItemBasicRoM;

	[SerializeField]
	private MainMenuListItem m_listItemCompExam;

	[SerializeField]
	private MainMenuListItem m_listItemAnatomy;

	[SerializeField]
	private MainMenuListItem m_listItemUltrasound;

	/// <summary>
	/// A row title is written into this Text so that numLinesForItem can read the width of each
	/// glyph from its cachedTextGenerator.
	/// </summary>
	[SerializeField]
	private Text m_listItemPrerenderer;

	[SerializeField]
	private RectTransform m_anatomyView;

	[SerializeField]
	private RectTransform m_basicRoMView;

	[SerializeField]
	private RectTransform m_comprehensiveExamView;

	[SerializeField]
	private RectTransform m_ultrasoundView;

	[SerializeField]
	private Text m_detailTitle;

	[SerializeField]
	private ScrollRect m_basicRoMScrollView;

	[SerializeField]
	private Image m_basicRoMThumb;

	[SerializeField]
	private Text m_basicRoMViewpoint;

	[SerializeField]
	private Text m_basicRoMDescription;

	[SerializeField]
	private Text m_actionMusclesTitle1;

	[SerializeField]
	private Text m_actionMuscles1;

	[SerializeField]
	private Text m_actionMusclesTitle2;

	[SerializeField]
	private Text m_actionMuscles2;

	/// <summary>
	/// The picked range-of-motion row, drawn as selected; -1 while none is.
	/// </summary>
	private int m_selectedItemIndex = -1;

	/// <summary>
	/// Row index equals index into this list, and m_selectedItemIndex indexes it too, so its order
	/// must not change once the list has rows.
	/// </summary>
	private List<MuscPCTargetData.DataObject> m_allDataObjects;

	private MainMenuManager m_menuManager;

	/// <summary>
	/// Its scaleFactor divides the glyph widths read from cachedTextGenerator, so that they compare
	/// with RectTransform widths.
	/// </summary>
	private Canvas m_menuCanvas;

	private RectTransform m_listScrollRectTransform;

	private RectTransform m_listItemPrerendererTransform;

	private string m_currentMovieName;

	/// <summary>
	/// Set by LoadBasicRangeOfMotion and opened by PlayMovie; it stays null until a range-of-motion
	/// entry has been loaded.
	/// </summary>
	private string m_currentMovieLink;

	private VideoClip m_currentMovie;

	public override void PlayMovie()
	{
		Application.OpenURL(m_currentMovieLink);
	}

	public override void Clear()
	{
		m_detailTitle.text = string.Empty;
		m_basicRoMView.gameObject.SetActive(false);
	}

	public override void ScreenDidResize()
	{
		// The spacers are measured again a frame later, once the resized layout has settled.
		StartCoroutine(DelayedReloadData());
	}

	private void Awake()
	{
		m_rootListRowTypes = new List<RowType>();
		m_allDataObjects = new List<MuscPCTargetData.DataObject>();
	}

	private void Start()
	{
		m_menuManager = FindObjectOfType<MainMenuManager>();
		m_menuCanvas = GetComponentInParent<Canvas>();
		m_listScrollRectTransform = m_listScrollRect.GetComponent<RectTransform>();
		m_listItemPrerendererTransform = m_listItemPrerenderer.GetComponent<RectTransform>();
		m_anatomyView.gameObject.SetActive(false);
		m_basicRoMView.gameObject.SetActive(false);
		m_comprehensiveExamView.gameObject.SetActive(false);
		m_ultrasoundView.gameObject.SetActive(false);
		// Invoke finds GatherListData by its name string, so a rename must be matched here; until
		// the call runs, GetItemCount returns 0.
		Invoke("GatherListData", 0.01f);
	}

	private void OnEnable()
	{
		// Pairs with the removal in OnDisable, so a disabled menu is taken off the resize list.
		FindObjectOfType<ScreenResizeManager>().RegisterObjectForResizeAlert(this);
	}

	private void OnDisable()
	{
		ScreenResizeManager screenResizeManager = FindObjectOfType<ScreenResizeManager>();
		if (screenResizeManager != null)
		{
			screenResizeManager.RemoveObjectForResizeAlert(this);
		}
	}

	private void GatherListData()
	{
		foreach (MuscPCTargetData targetData in FindObjectsOfType<MuscPCTargetData>())
		{
			MuscPCTargetData.AnatomyObject anatomy = targetData.Anatomy;
			// An anatomy or ultrasound entry is added only when its ImageName is non-empty; every
			// range-of-motion and exam entry is added.
			if (anatomy.ImageName.Length > 0)
			{
				anatomy.DisplayName = targetData.Name + ": Anatomy";
				m_allDataObjects.Add(anatomy);
			}
			foreach (MuscPCTargetData.BasicRangeOfMotion basicRangeOfMotion in targetData.BasicRangesOfMotion)
			{
				basicRangeOfMotion.DisplayName = targetData.Name + ": " + basicRangeOfMotion.Name;
				m_allDataObjects.Add(basicRangeOfMotion);
			}
			foreach (MuscPCTargetData.ComprehensiveExam comprehensiveExam in targetData.ComprehensiveExams)
			{
				comprehensiveExam.DisplayName = targetData.Name + ": " + comprehensiveExam.Name;
				m_allDataObjects.Add(comprehensiveExam);
			}
			MuscPCTargetData.UltrasoundObject ultrasound = targetData.Ultrasound;
			if (ultrasound.ImageName.Length > 0)
			{
				ultrasound.DisplayName = targetData.Name + ": Ultrasound";
				m_allDataObjects.Add(ultrasound);
			}
		}
		m_allDataObjects.Sort(delegate(MuscPCTargetData.DataObject a, MuscPCTargetData.DataObject b)
		{
			// Entries of one target sort by display name, so "Knee: Anatomy" comes before "Knee:
			// Flexion". Entries of different targets sort by world y, highest first, so a target
			// at y 2 precedes one at y 1 and its entries stay together.
			if (a.Parent == b.Parent)
			{
				return a.DisplayName.CompareTo(b.DisplayName);
			}
			// Two distinct targets at the same y are kept apart by their instance IDs.
			int heightOrder = b.Parent.transform.position.y.CompareTo(a.Parent.transform.position.y);
			return (heightOrder != 0) ? heightOrder : a.Parent.GetInstanceID().CompareTo(b.Parent.GetInstanceID());
		});
	}

	private IEnumerator ResetScroll()
	{
		// Waits one frame after LoadBasicRangeOfMotion activates the view; a value of 1 scrolls
		// the description to its top.
		yield return null;
		m_basicRoMScrollView.verticalNormalizedPosition = 1f;
	}

	private IEnumerator DelayedReloadData()
	{
		yield return null;
		// The cast is valid because m_selectedItemIndex is set only in LoadBasicRangeOfMotion,
		// after the same entry was cast there.
		if (m_selectedItemIndex != -1)
		{
			ConfigureMusclesOfAction((MuscPCTargetData.BasicRangeOfMotion)m_allDataObjects[m_selectedItemIndex]);
			Canvas.ForceUpdateCanvases();
			AssignSpacersToParentText(m_detailTitle.transform.parent.GetComponent<Text>(), m_detailTitle);
			AssignSpacersToParentText(m_basicRoMDescription.transform.parent.GetComponent<Text>(), m_basicRoMDescription);
		}
	}

	/// <summary>
	/// itemIndex must point at a range-of-motion entry, or the cast below throws. Order matters:
	/// the index is stored before RefreshContent, so both the old and the new row redraw with their
	/// correct highlight.
	/// </summary>
	private void LoadBasicRangeOfMotion(int itemIndex)
	{
		m_anatomyView.gameObject.SetActive(false);
		m_basicRoMView.gameObject.SetActive(true);
		m_ultrasoundView.gameObject.SetActive(false);
		m_comprehensiveExamView.gameObject.SetActive(false);
		StartCoroutine(ResetScroll());
		MuscPCTargetData.BasicRangeOfMotion basicRangeOfMotion = (MuscPCTargetData.BasicRangeOfMotion)m_allDataObjects[itemIndex];
		m_selectedItemIndex = itemIndex;
		m_listScrollRect.RefreshContent();
		m_detailTitle.text = m_allDataObjects[itemIndex].DisplayName;
		m_basicRoMDescription.text = basicRangeOfMotion.Description;
		m_currentMovieName = basicRangeOfMotion.MovieName;
		m_currentMovieLink = basicRangeOfMotion.YoutubeLink;
		m_currentMovie = basicRangeOfMotion.Movie;
		ConfigureMusclesOfAction(basicRangeOfMotion);
		// The new title and description must be laid out before AssignSpacersToParentText reads
		// their cachedTextGenerator; otherwise the spacers would follow the previous text.
		Canvas.ForceUpdateCanvases();
		AssignSpacersToParentText(m_detailTitle.transform.parent.GetComponent<Text>(), m_detailTitle);
		AssignSpacersToParentText(m_basicRoMDescription.transform.parent.GetComponent<Text>(), m_basicRoMDescription);
		// Resources.Load returns null when no sprite has that name, which leaves the thumbnail
		// with no sprite.
		m_basicRoMThumb.sprite = Resources.Load<Sprite>("Musculoskeletal ProConsult/Thumbnails/" + basicRangeOfMotion.ThumbnailName);
		m_menuManager.ShowDetail();
	}

	/// <summary>
	/// With no muscles the muscle boxes are emptied; one title shows the first title box only.
	/// </summary>
	private void ConfigureMusclesOfAction(MuscPCTargetData.BasicRangeOfMotion rom)
	{
		// Muscles are joined with newlines, so {"A","B","C"} becomes "A\nB\nC"; each newline later
		// counts as a forced line in the spacer.
		if (rom.MusclesOfAction.Length > 0)
		{
			string muscles = rom.MusclesOfAction[0];
			for (int i = 1; i < rom.MusclesOfAction.Length; i++)
			{
				muscles += "\n" + rom.MusclesOfAction[i];
			}
			m_actionMuscles1.text = muscles;
		}
		else
		{
			m_actionMuscles1.text = string.Empty;
		}
		// With three or more titles no case matches, so the title boxes keep the visibility and
		// text they had before.
		switch (rom.MusclesOfActionTitles.Length)
		{
		case 0:
			m_actionMusclesTitle1.transform.parent.gameObject.SetActive(false);
			m_actionMusclesTitle2.transform.parent.gameObject.SetActive(false);
			m_actionMuscles2.transform.parent.gameObject.SetActive(false);
			break;
		case 1:
			m_actionMusclesTitle1.transform.parent.gameObject.SetActive(true);
			m_actionMusclesTitle2.transform.parent.gameObject.SetActive(false);
			m_actionMuscles2.transform.parent.gameObject.SetActive(false);
			m_actionMusclesTitle1.text = rom.MusclesOfActionTitles[0];
			break;
		case 2:
			m_actionMusclesTitle1.transform.parent.gameObject.SetActive(true);
			m_actionMusclesTitle2.transform.parent.gameObject.SetActive(true);
			m_actionMuscles2.transform.parent.gameObject.SetActive(true);
			m_actionMusclesTitle1.text = rom.MusclesOfActionTitles[0];
			m_actionMusclesTitle2.text = rom.MusclesOfActionTitles[1];
			if (rom.MusclesOfActionExtra.Length > 0)
			{
				string extraMuscles = rom.MusclesOfActionExtra[0];
				for (int i = 1; i < rom.MusclesOfActionExtra.Length; i++)
				{
					extraMuscles += "\n" + rom.MusclesOfActionExtra[i];
				}
				m_actionMuscles2.text = extraMuscles;
			}
			else
			{
				m_actionMuscles2.text = string.Empty;
			}
			break;
		}
		// Boxes hidden above are skipped by the activeSelf check in AssignSpacersToParentText, so
		// their old spacers stay as they were.
		Canvas.ForceUpdateCanvases();
		AssignSpacersToParentText(m_actionMusclesTitle1.transform.parent.GetComponent<Text>(), m_actionMusclesTitle1);
		AssignSpacersToParentText(m_actionMusclesTitle2.transform.parent.GetComponent<Text>(), m_actionMusclesTitle2);
		AssignSpacersToParentText(m_actionMuscles1.transform.parent.GetComponent<Text>(), m_actionMuscles1);
		AssignSpacersToParentText(m_actionMuscles2.transform.parent.GetComponent<Text>(), m_actionMuscles2);
	}

	/// <summary>
	/// Sums glyph widths into word widths, each including its trailing space, with -1 marking a
	/// newline. It then wraps the words greedily into the parent width and writes one "_" line per
	/// counted line into the parent, so the parent's height follows the child's. For example, with
	/// words of 30, 40 and 50 and a width of 100, the third word breaks, giving "_\n_".
	/// </summary>
	private void AssignSpacersToParentText(Text parent, Text child)
	{
		if (!parent.gameObject.activeSelf || !child.gameObject.activeSelf)
		{
			return;
		}
		List<float> words = new List<float>();
		float current = 0f;
		for (int i = 0; i < child.text.Length; i++)
		{
			// This assumes cachedTextGenerator holds one character entry per character of
			// child.text, which is why a canvas update must come before this call.
			current += child.cachedTextGenerator.characters[i].charWidth / m_menuCanvas.scaleFactor;
			if (child.text[i] == ' ')
			{
				words.Add(current);
				current = 0f;
			}
			else if (child.text[i] == '\n')
			{
				words.Add(current);
				words.Add(-1f);
				current = 0f;
			}
		}
		words.Add(current);
		int numLines = 0;
		float currentTotal = 0f;
		// The parent width is divided by the child's x scale, so it is in the same units as the
		// child's unscaled glyph widths.
		float maxWidth = parent.GetComponent<RectTransform>().rect.width / child.GetComponent<RectTransform>().localScale.x;
		for (int i = 0; i < words.Count; i++)
		{
			if (words[i] == -1f || currentTotal + words[i] > maxWidth)
			{
				numLines++;
				currentTotal = 0f;
			}
			currentTotal += words[i];
		}
		string spacerString = "_";
		for (int i = 0; i < numLines; i++)
		{
			spacerString += "\n_";
		}
		parent.text = spacerString;
	}

	/// <summary>
	/// A null obj means there is no row to reuse, so a new one of itemType is built; a reused obj
	/// is assumed to match itemType.
	/// </summary>
	public override GameObject GetListItem(int itemIndex, int itemType, GameObject obj)
	{
		if (obj == null)
		{
			obj = InitializeListItem(itemType);
		}
		switch ((RowType)itemType)
		{
		case RowType.ANATOMY:
			break;
		case RowType.BASIC_RANGE_OF_MOTION:
			// The line count sizes the row's spacer, and the comparison with m_selectedItemIndex
			// decides whether the row shows the pressed colour.
			obj.GetComponent<MuscPCMainMenuListItemBasicRoM>().UpdateItem(m_allDataObjects[itemIndex].DisplayName, numLinesForItem(m_allDataObjects[itemIndex].DisplayName), itemIndex, itemIndex == m_selectedItemIndex);
			break;
		case RowType.COMPREHENSIVE_EXAM:
			break;
		case RowType.ULTRASOUND:
			break;
		}
		return obj;
	}

	public override int GetItemCount()
	{
		return m_allDataObjects.Count;
	}

	public override int GetItemType(int position)
	{
		// Any data type not listed falls back to the ANATOMY row type.
		switch (m_allDataObjects[position].DataType)
		{
		case MuscPCTargetData.DataObjectType.ANATOMY:
			return (int)RowType.ANATOMY;
		case MuscPCTargetData.DataObjectType.BASIC_RANGE_OF_MOTION:
			return (int)RowType.BASIC_RANGE_OF_MOTION;
		case MuscPCTargetData.DataObjectType.COMPREHENSIVE_EXAM:
			return (int)RowType.COMPREHENSIVE_EXAM;
		case MuscPCTargetData.DataObjectType.ULTRASOUND:
			return (int)RowType.ULTRASOUND;
		default:
			return (int)RowType.ANATOMY;
		}
	}

	/// <summary>
	/// Range-of-motion rows get LoadBasicRangeOfMotion as their click callback; the other types are
	/// instantiated without Init. A type outside 0–3 returns null.
	/// </summary>
	private GameObject InitializeListItem(int itemType)
	{
		GameObject result = null;
		switch ((RowType)itemType)
		{
		case RowType.ANATOMY:
			result = Instantiate(m_listItemAnatomy.gameObject);
			break;
		case RowType.BASIC_RANGE_OF_MOTION:
			result = Instantiate(m_listItemBasicRoM.gameObject);
			result.GetComponent<MuscPCMainMenuListItemBasicRoM>().Init(LoadBasicRangeOfMotion);
			break;
		case RowType.COMPREHENSIVE_EXAM:
			result = Instantiate(m_listItemCompExam.gameObject);
			break;
		case RowType.ULTRASOUND:
			result = Instantiate(m_listItemUltrasound.gameObject);
			break;
		}
		return result;
	}

	/// <summary>
	/// Unlike AssignSpacersToParentText, each space is its own width entry, so a break can fall
	/// before a space. For example, with widths 60, 5 and 50 and a maxWidth of 100, the 50 breaks
	/// and the method returns 2, which UpdateItem turns into "_\n_".
	/// </summary>
	private int numLinesForItem(string inputText)
	{
		m_listItemPrerenderer.text = inputText;
		// This lays out the new text, so that cachedTextGenerator holds its glyphs before the
		// widths are read.
		Canvas.ForceUpdateCanvases();
		List<float> widths = new List<float>();
		float currentWord = 0f;
		for (int i = 0; i < inputText.Length; i++)
		{
			if (inputText[i] == ' ')
			{
				widths.Add(currentWord);
				currentWord = 0f;
				widths.Add(m_listItemPrerenderer.cachedTextGenerator.characters[i].charWidth / m_menuCanvas.scaleFactor);
			}
			else
			{
				currentWord += m_listItemPrerenderer.cachedTextGenerator.characters[i].charWidth / m_menuCanvas.scaleFactor;
			}
		}
		widths.Add(currentWord);
		int numSpacers = 0;
		float currentX = 0f;
		// 40 units are taken off the list width before dividing by the prerenderer's x scale.
		float maxWidth = (m_listScrollRectTransform.rect.width - 40f) / m_listItemPrerendererTransform.localScale.x;
		for (int i = 0; i < widths.Count; i++)
		{
			if (currentX + widths[i] > maxWidth)
			{
				numSpacers++;
				currentX = 0f;
			}
			currentX += widths[i];
		}
		return numSpacers + 1;
	}
}
