/*
 * Drives a two-pane popup for one LowerExtremetiesTargetData: a root pane listing the tests and a
 * detail pane for the selected test. LoadDataIntoPopup activates one list item per test and gives
 * it its index. Clicking an item calls ShowDetail, which fills the detail fields, shows or hides
 * the extra fields, sizes the spacers and slides the panes left. ReturnToMain slides them back.
 * m_data and the selected test's movie clip are shared state: PopupDidClose and ShowDetail index
 * into m_data, and PlayMovie plays whichever clip ShowDetail set last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;
using System.Collections;
using System.Collections.Generic;

public class LowerExtremetiesPopupContentManager : PopupContentManager
{
    #pragma warning disable 0649
    [Serializable]
    public class MiscTextField
    {
        [SerializeField]
        private Text m_titleField = null;
        [SerializeField]
        private Text m_dataField = null;
        [SerializeField]
        private GameObject m_spacer = null;

        public Text Title
        {
            get 
            {
                return m_titleField;
            }
        }
        public Text Data
        {
            get 
            {
                return m_dataField;
            }
        }

        public void Activate()
        {
            // Toggles the parents of both Texts, not the Texts themselves, so the parent objects
            // that frame the text appear and disappear with it.
            m_titleField.transform.parent.gameObject.SetActive(true);
            m_dataField.transform.parent.gameObject.SetActive(true);
            m_spacer.SetActive(true);
        }

        public void Deactivate()
        {
            m_titleField.transform.parent.gameObject.SetActive(false);
            m_dataField.transform.parent.gameObject.SetActive(false);
            m_spacer.SetActive(false);
        }
    }


    [SerializeField]
    private Canvas m_popupCanvas = null;
    [SerializeField]
    private Button m_backButton = null;
    [SerializeField]
    private RectTransform m_rootPanel = null;
    [SerializeField]
    private CanvasGroup m_rootCanvasGroup = null;
    [SerializeField]
    private Text m_rootTitle = null;
    [SerializeField]
    private RectTransform m_detailPanel = null;
    [SerializeField]
    private CanvasGroup m_detailCanvasGroup = null;
    [SerializeField]
    private Text m_detailTitle = null;
    [SerializeField]
    private Text m_purpose = null;
    [SerializeField]
    private Text m_patientPosition = null;
    [SerializeField]
    private Text m_examinerPosition = null;
    [SerializeField]
    private Text m_testManeuver = null;
    [SerializeField]
    private Text m_finding = null;
    [SerializeField]
    private Text m_references = null;
    [SerializeField]
    private MiscTextField[] m_miscTexts = null;
    [SerializeField]
    private ScrollRect m_detailScrollView = null;
    [SerializeField]
    private Image m_detailThumb = null;
    /// <summary>
    /// Pool of list rows; it must hold at least as many items as the largest AllTestData array,
    /// because indexes are used without a bounds check.
    /// </summary>
    [SerializeField]
    private LowerExtremetiesPopupListItem[] m_listItems = null;

    private LowerExtremetiesTargetData m_data = null;
    private string m_currentMovieName = null;
    private string m_currentMovieLink = null;
    /// <summary>
    /// Set by ShowDetail; it stays null until a test has been shown.
    /// </summary>
    private VideoClip m_currentMovieClip;
    #pragma warning restore 0649
    
    public override void PrepareForPopupOpen()
    {
        // Reset panels to starting position.
        m_rootPanel.offsetMin = Vector2.zero;
        // Zero offsets stretch the root pane to fill its parent exactly.
        m_rootPanel.offsetMax = Vector2.zero;

        // Shifting the detail pane by the root pane's width places it just to the right of the
        // root pane, where AnimateShiftPanes slides it in from.
        m_detailPanel.offsetMin = new Vector2(m_rootPanel.rect.width, 0);
        m_detailPanel.offsetMax = new Vector2(m_rootPanel.rect.width, 0);

        m_rootCanvasGroup.alpha = 1;
        m_detailCanvasGroup.alpha = 0;

        // Hide all buttons until loaded.
        foreach (LowerExtremetiesPopupListItem item in m_listItems)
        {
            // LoadDataIntoPopup re-activates only as many rows as there are tests, so leftovers
            // from an earlier, longer record stay hidden.
            item.gameObject.SetActive(false);
        }
    }
    
    public override void PopupDidOpen()
    {
        // Nothing additional to be done here.
    }
    
    public override void PopupDidClose()
    {
        // Empty the list.
        for (int i = 0; i < m_data.AllTestData.Length; i++)
        {
            // Hides exactly the rows LoadDataIntoPopup activated for the current record.
            m_listItems[i].gameObject.SetActive(false);
        }
    }
    
    public void ShowDetail(int index)
    {
        // Start resetting the scroll rect to 1,1 next frame. THIS MUST BE FIRST!
        StartCoroutine(ResetScroll());
        
        // true slides the root pane out to the left and the detail pane in, and also fades the
        // back button in.
        StartCoroutine(AnimateShiftPanes(true));
        
        LowerExtremetiesTargetData.TestData test = m_data.AllTestData[index];
        m_detailTitle.text = test.Name;
        m_purpose.text = test.Purpose;
        m_patientPosition.text = test.PatientPosition;
        m_examinerPosition.text = test.ExaminerPosition;
        m_testManeuver.text = test.Maneuver;
        m_finding.text = test.PositiveFinding;
        m_references.text = test.References;
        // Remembered so that PlayMovie plays the clip of the test shown last.
        m_currentMovieClip = test.Movie;

        // Example with three misc rows and one OtherData entry: row 0 is activated and filled,
        // rows 1 and 2 are hidden. OtherData entries beyond the number of rows are not shown.
        for (int i = 0; i < m_miscTexts.Length; i++)
        {
            if (i < test.OtherData.Length)
            {
                m_miscTexts[i].Activate();
                m_miscTexts[i].Title.text = test.OtherData[i].Title;
                m_miscTexts[i].Data.text = test.OtherData[i].Data;
            }
            else
            {
                m_miscTexts[i].Deactivate();
            }
        }

        // Active, update, and place spacers.
        Canvas.ForceUpdateCanvases();
        // Spacers are assigned after ForceUpdateCanvases so that each child's text generator
        // reflects the text set above.
        AssignSpacersToParentText(m_purpose.transform.parent.GetComponent<Text>(), m_purpose);
        AssignSpacersToParentText(m_patientPosition.transform.parent.GetComponent<Text>(), m_patientPosition);
        AssignSpacersToParentText(m_examinerPosition.transform.parent.GetComponent<Text>(), m_examinerPosition);
        AssignSpacersToParentText(m_testManeuver.transform.parent.GetComponent<Text>(), m_testManeuver);
        AssignSpacersToParentText(m_finding.transform.parent.GetComponent<Text>(), m_finding);
        AssignSpacersToParentText(m_references.transform.parent.GetComponent<Text>(), m_references);
    }
    
    // Unused, but this function is here in case members of the list get separate buttons later.
    public void ShowBasicRangeOfMotion(int index)
    {
    }
    
    // Unused, but this function is here in case members of the list get separate buttons later.
    private void ConfigureMusclesOfAction(MuscPCTargetData.BasicRangeOfMotion rom)
    {
    }
    
    public void ReturnToMain()
    {
        // false slides the root pane back to 0 and the detail pane back to the right by one width,
        // and fades the back button out.
        StartCoroutine(AnimateShiftPanes(false));
    }
    
    public override void LoadDataIntoPopup(TargetData data)
    {
        // The cast throws if a different TargetData subtype is passed.
        m_data = (LowerExtremetiesTargetData)data;
        m_rootTitle.text = m_data.Name;
        m_rootTitle.transform.parent.GetComponent<Text>().text = m_data.Name;
        for (int i = 0; i < m_data.AllTestData.Length; i++)
        {
            LowerExtremetiesTargetData.TestData test = m_data.AllTestData[i];
            m_listItems[i].gameObject.SetActive(true);
            m_listItems[i].SetNameAndIndex(test.Name, i);
        }
    }
    
    public override void PlayMovie()
    {
        MoviePlayerManager moviePlayer = FindObjectOfType<MoviePlayerManager>();
        moviePlayer.LaunchMovie(m_currentMovieClip);
    }
    
    public override void ScreenDidResize()
    {
    }

    private IEnumerator AnimateShiftPanes(bool shouldMoveLeft)
    {
        // The back-button fade runs as a separate coroutine with the same 0.4 second duration, so
        // it finishes at the same moment as the slide.
        StartCoroutine(ToggleBackButton(shouldMoveLeft));

        // Width is read when the animation starts, so the targets are based on the pane size at
        // that moment.
        float width = m_rootPanel.rect.width;
        float leftPaneTarget = shouldMoveLeft ? -width : 0;
        float rightPaneTarget = shouldMoveLeft ? 0 : width;

        Vector2 leftEndingMin = new Vector2(leftPaneTarget, m_rootPanel.offsetMin.y);
        Vector2 leftEndingMax = new Vector2(leftPaneTarget, m_rootPanel.offsetMax.y);

        Vector2 rightEndingMin = new Vector2(rightPaneTarget, m_detailPanel.offsetMin.y);
        Vector2 rightEndingMax = new Vector2(rightPaneTarget, m_detailPanel.offsetMax.y);

        float leftTargetAlpha = shouldMoveLeft ? 0 : 1;
        float rightTargetAlpha = shouldMoveLeft ? 1 : 0;

        float animationDuration = 0.4f;
        float animationTime = 0;

        while(animationTime < animationDuration)
        {
            float progress = animationTime / animationDuration;
            // Each frame lerps from the current offset, not from the start, so the motion eases
            // out. The final assignments snap the panes and their alphas to the exact targets.
            m_rootPanel.offsetMin = Vector2.Lerp(m_rootPanel.offsetMin, leftEndingMin, progress);
            m_rootPanel.offsetMax = Vector2.Lerp(m_rootPanel.offsetMax, leftEndingMax, progress);
            
            m_detailPanel.offsetMin = Vector2.Lerp(m_detailPanel.offsetMin, rightEndingMin, progress);
            m_detailPanel.offsetMax = Vector2.Lerp(m_detailPanel.offsetMax, rightEndingMax, progress);
            
            // The alphas use fixed start values: halfway through (progress 0.5) both canvas groups
            // sit at 0.5 whichever way the panes move.
            m_rootCanvasGroup.alpha = Mathf.Lerp(1 - leftTargetAlpha, leftTargetAlpha, progress);
            m_detailCanvasGroup.alpha = Mathf.Lerp(1 - rightTargetAlpha, rightTargetAlpha, progress);

            animationTime += Time.deltaTime;

            yield return null;
        }
        
        m_rootPanel.offsetMin = leftEndingMin;
        m_rootPanel.offsetMax = leftEndingMax;
        
        m_detailPanel.offsetMin = rightEndingMin;
        m_detailPanel.offsetMax = rightEndingMax;

        m_rootCanvasGroup.alpha = leftTargetAlpha;
        m_detailCanvasGroup.alpha = rightTargetAlpha;
    }
    
    private IEnumerator ToggleBackButton(bool shouldShow)
    {
        float targetAlpha = shouldShow ? 1 : 0;
        float startingAlpha = 1 - targetAlpha;
        // The back button's GameObject must carry a CanvasGroup, or this lookup returns null.
        CanvasGroup backButtonGroup = m_backButton.gameObject.GetComponent<CanvasGroup>();

        float animationDuration = 0.4f;
        float animationTime = 0;
        
        while(animationTime < animationDuration)
        {
            float progress = animationTime / animationDuration;
            backButtonGroup.alpha = Mathf.Lerp(startingAlpha, targetAlpha, progress);
            animationTime += Time.deltaTime;

            yield return null;
        }

        backButtonGroup.alpha = targetAlpha;
        // The button is enabled or disabled only once the fade finishes, so while it is fading out
        // it can still be clicked.
        m_backButton.enabled = shouldShow;
    }

    private void AssignSpacersToParentText(Text parent, Text child)
    {
        // Skip fields that are currently hidden.
        if (!parent.gameObject.activeSelf || !child.gameObject.activeSelf)
        {
            return;
        }

        // Scan through every word for its width.
        List<float> words = new List<float>();
        float current = 0;
        for (int i = 0; i < child.text.Length; i++)
        {
            // We need to divide the width by the scale factor of the canvas, because it will be amplified by it.
            current += child.cachedTextGenerator.characters[i].charWidth / m_popupCanvas.scaleFactor;
            if (child.text[i] == ' ')
            {
                words.Add(current);
                current = 0;
            }
            else if (child.text[i] == '\n')
            {
                words.Add(current);
                
                // -1 works like a new line character.
                words.Add(-1);
                current = 0;
            }
        }
        words.Add(current);
        
        // Calculate number of lines.
        int numLines = 0;
        float currentTotal = 0;
        
        RectTransform parentRect = parent.GetComponent<RectTransform>();
        // Dividing by the child's x scale converts the parent's width into the child's units: a
        // 300 wide parent with child scale 0.5 allows 600.
        float maxWidth = (parentRect.rect.width) / child.GetComponent<RectTransform>().localScale.x;

        for (int i = 0; i < words.Count; i++)
        {
            // A -1 marker or a word that would overflow starts a new line; for example, width 100
            // and words 60, 60 count one break, giving "_\n_".
            if (words[i] == - 1 || currentTotal + words[i] > maxWidth)
            {
                numLines += 1;
                currentTotal = 0;
            }
            currentTotal += words[i];
        }

        string saveString = "_";
        for (int i = 0; i < numLines; i++)
        {
            saveString += "\n_";
        }

        parent.text = saveString;
    }
    
    private IEnumerator ResetScroll()
    {
        // Waiting one frame lets the new detail content from ShowDetail apply before the view is
        // scrolled to the top.
        yield return null;
        m_detailScrollView.verticalNormalizedPosition = 1;
    }
}
