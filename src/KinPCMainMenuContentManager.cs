/*
 * Feeds a scrolling list with the named KinPCTargetData objects found in the scene and shows the
 * selected one in a detail panel. Start collects the entries and sorts them by name; the list view
 * then calls GetItemCount and GetListItem, which measures each name with a hidden Text to size its
 * row. A row click stores the selection, refreshes the list so the highlight moves, and fills the
 * detail texts. Each detail text's parent Text then gets a column of underscore lines as tall as
 * the child's wrapped text. A screen resize repeats the detail fill one frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class KinPCMainMenuContentManager : MainMenuContentManager 
{
	[SerializeField] ListScrollRect			m_listScrollRect;
	[SerializeField] MainMenuListItem		m_listItemPrefab;
	/// <summary>
	/// Hidden Text used only to measure list names before their rows are built.
	/// </summary>
	[SerializeField] Text					m_listItemPrerenderer;
	[SerializeField] Text					m_detailTitle;
	[SerializeField] Image					m_detailMovieThumbnail;
	[SerializeField] Text					m_detailPrimeMoversText;
	[SerializeField] Text					m_detailOtherMusclesText;
	[SerializeField] Text					m_detailGoniometerAxisText;
	[SerializeField] Text					m_detailStationaryArmText;
	[SerializeField] Text					m_detailMovableArmText;
	[SerializeField] Text					m_detailRangeOfMotionText;
	[SerializeField] GameObject[]			m_detailUIElementsToHide;
	
	private List<KinPCTargetData> m_targets;
	
	/// <summary>
	/// -1 means nothing is selected, so no row index matches and no row is highlighted.
	/// </summary>
	private int m_selectedItemIndex = -1;
	
	private KinPCTargetData m_currentTargetData;
	
	MainMenuManager m_menuManager;
	
	Canvas m_menuCanvas;
	
	RectTransform m_listScrollRectTransform;
	
	RectTransform m_listItemPrerendererTransform;
	
	/// <summary>
	/// Requires a prior selection, since m_currentTargetData is set only by LoadItemData.
	/// </summary>
	public override void PlayMovie() {
		MoviePlayerManager manager = FindObjectOfType<MoviePlayerManager>();
		manager.LaunchMovie(m_currentTargetData.Movie);
	}
	
	public override void Clear() {
		m_detailTitle.text = string.Empty;
		m_detailPrimeMoversText.text = string.Empty;
		m_detailOtherMusclesText.text = string.Empty;
		m_detailGoniometerAxisText.text = string.Empty;
		m_detailStationaryArmText.text = string.Empty;
		m_detailMovableArmText.text = string.Empty;
		
		foreach(GameObject obj in m_detailUIElementsToHide) {
			obj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Waits a frame before refilling the details, so the measurement reads rect widths and glyph
	/// data laid out after the resize.
	/// </summary>
	public override void ScreenDidResize() {
		StartCoroutine(DelayedReloadData());
	}

	void Start() 
	{
		m_menuManager = FindObjectOfType<MainMenuManager>();
		m_menuCanvas = GetComponentInParent<Canvas>();
		m_listScrollRectTransform = m_listScrollRect.GetComponent<RectTransform>();
		m_listItemPrerendererTransform = m_listItemPrerenderer.GetComponent<RectTransform>();
		
		GatherListData();
	}
	
	/// <summary>
	/// Runs once from Start, so targets created later are not listed. Entries with an empty name
	/// are dropped, and the sorted list index is the item index used by the list view.
	/// </summary>
	void GatherListData() {
		m_targets = new List<KinPCTargetData>();
		KinPCTargetData[] targetData = FindObjectsOfType<KinPCTargetData>();
		foreach(KinPCTargetData data in targetData)	{
			if(data.Name.Length>0) {
				m_targets.Add(data);
			}
		}
		m_targets.Sort(delegate (KinPCTargetData a, KinPCTargetData b) {
			return a.Name.CompareTo(b.Name);});
	}
	
	void OnEnable() {
		FindObjectOfType<ScreenResizeManager>().RegisterObjectForResizeAlert(this);
	}
	
	void OnDisable() {
		ScreenResizeManager manager = FindObjectOfType<ScreenResizeManager>();
		if(manager!=null) {
			manager.RemoveObjectForResizeAlert(this);
		}
	}

	void OnRootListItemClicked(int itemIndex)
	{
		m_selectedItemIndex = itemIndex;
		// Rebuilds the visible rows so GetListItem re-evaluates which row is highlighted.
		m_listScrollRect.RefreshContent();
		
		foreach(GameObject obj in m_detailUIElementsToHide) {
			obj.SetActive(true);
		}

		LoadItemData(m_targets[itemIndex]);
		m_menuManager.ShowDetail();
	}
	
	/// <summary>
	/// Sums per-glyph widths, divided by the canvas scale factor to get canvas units, into words
	/// ending at each space; a newline also closes a word and adds a -1 marker that forces a break.
	/// A greedy wrap then counts breaks against the parent's width. Example: widths 60, 50, 40 with
	/// maxWidth 100 give one break, so the parent gets "_\n_".
	/// </summary>
	void AssignSpacersToParentText(Text parent, Text child) {
		List<float> wordWidths = new List<float>();
		float currentWord = 0f;
		for(int i=0; i<child.text.Length; i++) {
			// Needs the child's cachedTextGenerator to hold one character entry per text
			// character, which is why LoadItemData forces a canvas update first.
			currentWord += child.cachedTextGenerator.characters[i].charWidth/m_menuCanvas.scaleFactor;
			if(child.text[i]==' ') {
				wordWidths.Add(currentWord);
				currentWord = 0f;
			}else if(child.text[i]=='\n') {
				wordWidths.Add(currentWord);
				wordWidths.Add(-1);
				currentWord = 0f;
			}
		}
		
		wordWidths.Add(currentWord);
		
		int numSpacers = 0;
		float currentX = 0f;
		float maxWidth = parent.GetComponent<RectTransform>().rect.width/child.GetComponent<RectTransform>().localScale.x;
		for(int i=0; i<wordWidths.Count; i++) {
			if(wordWidths[i] == -1 || currentX + wordWidths[i] > maxWidth) {
				numSpacers++;
				currentX = 0;
			}
			currentX += wordWidths[i];
		}
		
		string spacerString = "_";
		for(int i=0; i<numSpacers; i++) {
			spacerString += "\n_";
		}
		
		parent.text = spacerString;
	}
	
	void LoadItemData(KinPCTargetData data) {
		m_currentTargetData = data;

		//build the name
		m_detailTitle.text = data.Name;
		//update the rename field
		m_detailTitle.transform.GetComponentInParent<InputField>().text = data.Name;

		//load the thumbnail
		m_detailMovieThumbnail.sprite = Resources.Load<Sprite>("Kinesiology ProConsult/Thumbnails/" + data.ThumbnailName);
		
		//build the prime movers
		string primeMovers = string.Empty;
		for(int i=0; i<data.PrimeMovers.Length; i++) {
			primeMovers+=data.PrimeMovers[i];
			if(i+1<data.PrimeMovers.Length) {
				primeMovers+="\n";
			}
		}
		m_detailPrimeMoversText.text = primeMovers;
		
		//build other muscles
		string otherMuscles = string.Empty;
		for(int i=0; i<data.OtherMuscles.Length; i++) {
			otherMuscles+=data.OtherMuscles[i];
			if(i+1<data.OtherMuscles.Length) {
				otherMuscles+="\n";
			}
		}
		m_detailOtherMusclesText.text = otherMuscles;
		
		
		//build Goniometer data
		m_detailGoniometerAxisText.text = "Axis: "+ data.GoniometerAxis;
		m_detailStationaryArmText.text = "Stationary arm: "+ data.StationaryArm;
		m_detailMovableArmText.text = "Movable arm: "+ data.MovableArm;

		// Regenerates the text layouts so the glyph widths read by AssignSpacersToParentText match
		// the text just assigned. Each detail text's parent must have a Text component.
		Canvas.ForceUpdateCanvases();
		AssignSpacersToParentText(m_detailPrimeMoversText.transform.parent.GetComponent<Text>(), m_detailPrimeMoversText);
		AssignSpacersToParentText(m_detailOtherMusclesText.transform.parent.GetComponent<Text>(), m_detailOtherMusclesText);
		AssignSpacersToParentText(m_detailGoniometerAxisText.transform.parent.GetComponent<Text>(), m_detailGoniometerAxisText);
		AssignSpacersToParentText(m_detailStationaryArmText.transform.parent.GetComponent<Text>(), m_detailStationaryArmText);
		AssignSpacersToParentText(m_detailMovableArmText.transform.parent.GetComponent<Text>(), m_detailMovableArmText);

		//load range of motion
		m_detailRangeOfMotionText.text = data.RangeOfMotion + " degrees";
	}
	
	IEnumerator DelayedReloadData() {
		yield return null;
		
		// Before any selection there is nothing to reload.
		if(m_currentTargetData!=null)
			LoadItemData(m_currentTargetData);
	}

	#region MainMenu List data methods

	public override GameObject GetListItem(int itemIndex, int itemType, GameObject obj)
	{
		// A null obj means a new row: it is created and wired to the click handler once, and
		// recycled rows keep that callback.
		if (obj == null) 
		{
			obj = GameObject.Instantiate(m_listItemPrefab.gameObject);
			obj.GetComponent<KinPCMainMenuListItem>().Init(OnRootListItemClicked);
		}

		//update the item data with the highlighted element if the itemIndex matches
		obj.GetComponent<KinPCMainMenuListItem>().UpdateItem(m_targets[itemIndex].Name, numLinesForItem(m_targets[itemIndex].Name), itemIndex, (itemIndex == m_selectedItemIndex));

		return obj;
	}
	
	/// <summary>
	/// Same word-wrap count as AssignSpacersToParentText, but only spaces split words, and 40 units
	/// of the scroll width are reserved. Example: word widths 80 and 70 with maxWidth 120 give one
	/// break, so 2 lines are returned.
	/// </summary>
	int numLinesForItem(string inputText) {
		m_listItemPrerenderer.text = inputText;
		Canvas.ForceUpdateCanvases();

		List<float> wordWidths = new List<float>();
		float currentWord = 0f;
		for(int i=0; i<inputText.Length; i++) {
			currentWord += m_listItemPrerenderer.cachedTextGenerator.characters[i].charWidth/m_menuCanvas.scaleFactor;
			if(inputText[i]==' ') {
				wordWidths.Add(currentWord);
				currentWord = 0f;
			}
		}
		
		wordWidths.Add(currentWord);
		
		int numSpacers = 0;
		float currentX = 0f;
		float maxWidth = (m_listScrollRectTransform.rect.width-40)/m_listItemPrerendererTransform.localScale.x;
		for(int i=0; i<wordWidths.Count; i++) {
			if(currentX + wordWidths[i] > maxWidth) {
				numSpacers++;
				currentX = 0;
			}
			currentX += wordWidths[i];
		}

		return numSpacers+1;
	}

	public override int GetItemCount()
	{
		return m_targets.Count;
	}

	/// <summary>
	/// Every row uses the same layout, so one type is returned.
	/// </summary>
	public override int GetItemType(int position)
	{
		// return the item view type by position in the data provider.
		// A view type refers to a certain style of view displayed by the list,
		// for example to create list items that show different layouts or options.
		// The view type value is ambiguous, its meaning is up to you in the actual
		// implementation of this interface. It does not have to be zero-based.

		return 0;
	}
	
	#endregion
}

#region subclasses
/// <summary>
/// Row view that shows a name, pads a second label to the measured line count, shows the selected
/// state through its button colours, and reports clicks by index.
/// </summary>
public class KinPCMainMenuListItem : MainMenuListItem
{
	#region variables
	
	[SerializeField] Text 					m_hiResLabel;
	[SerializeField] Text m_labelRoot;
	[SerializeField] Button					m_backgroundButton;
	
	private int m_index;

	private ColorBlock m_normalColorBlock;

	private System.Action<int>	m_onSelectCallback;
	
	Font m_hiResFont;
	private int m_hiResFontSize;

	#endregion

	#region MainMenuListItem Methods
	
	public override void Init(System.Action<int> callback)
	{
		m_onSelectCallback = callback;

		// Setting the highlighted colour to the normal colour stops hover from changing an
		// unselected row.
		m_normalColorBlock = m_backgroundButton.colors;
		m_normalColorBlock.highlightedColor = m_normalColorBlock.normalColor;
		m_backgroundButton.colors = m_normalColorBlock;

		m_hiResFont = m_hiResLabel.font;
		m_hiResFontSize = m_hiResLabel.fontSize;
	}
	
	public override void UpdateItem(string title, int numLines, int index, bool isSelected)
	{
		m_hiResLabel.text = title;
		
		// numLines 3 gives "_\n_\n_"; a value of 1 or less leaves a single "_".
		string finalString = "_";
		for(int i=0; i<numLines-1; i++) {
			finalString += "\n_";
		}
		
		m_labelRoot.text = finalString;

		m_index = index;
		
		if (isSelected)
		{
			// The selected row shows the button's pressed colour both normally and on hover.
			var cb = m_normalColorBlock;
			cb.normalColor = m_normalColorBlock.pressedColor;
			cb.highlightedColor = m_normalColorBlock.pressedColor;

			m_backgroundButton.colors = cb;
		}
		else
		{
			m_backgroundButton.colors = m_normalColorBlock;
		}
	}

	public override void OnItemClicked()
	{
		// Before Init there is no callback, and a click does nothing.
		if (m_onSelectCallback != null)
			m_onSelectCallback (m_index);
	}

	#endregion
}
#endregion
