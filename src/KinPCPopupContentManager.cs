/*
 * Fills a popup with one KinPCTargetData record: its name, a thumbnail loaded from Resources, the
 * prime-mover and other-muscle lists, three goniometer texts and the range of motion. Every field
 * except the name and range of motion also gets a spacer: AssignSpacersToParentText measures the
 * text with a hidden prerenderer Text and writes an underscore placeholder with the same line
 * count into the field's parent Text. Start must run first, because it caches the canvas and
 * prerenderer rect that the measuring uses. m_data is kept so that a screen resize can rebuild
 * every field and spacer one frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class KinPCPopupContentManager : PopupContentManager
{
    [SerializeField]
    private Text m_nameText = null;
    [SerializeField]
    private Image m_movieThumbnail = null;
    [SerializeField]
    private Text m_primeMoversText = null;
    [SerializeField]
    private Text m_otherMusclesText = null;
    [SerializeField]
    private Text m_goniometerAxisText = null;
    [SerializeField]
    private Text m_stationaryArmText = null;
    [SerializeField]
    private Text m_movableArmText = null;
    [SerializeField]
    private Text m_rangeOfMotionText = null;
    [SerializeField]
    private Text m_popupTextPrerenderer = null;
    [SerializeField]
    private GameObject m_prerendererRoot = null;
    [SerializeField]
    private ScrollRect m_scrollingContentView = null;
    
    /// <summary>
    /// Record last passed to LoadDataIntoPopup; DelayedReloadData reloads from it and skips the
    /// reload while it is still null.
    /// </summary>
    private KinPCTargetData m_data = null;
    private Canvas m_popupCanvas = null;
    private RectTransform m_prerendererRect = null;
    
    public override void LoadDataIntoPopup(TargetData data)
    {
        // Set data.
        m_data = (KinPCTargetData) data;
        m_nameText.text = m_data.Name;
        // The parent Text gets the same name string, so both hold identical content.
        m_nameText.transform.parent.GetComponent<Text>().text = m_data.Name;
        // Resources.Load returns null when no sprite exists at that path, which leaves the
        // thumbnail without a sprite.
        m_movieThumbnail.sprite = Resources.Load<Sprite>("Kinesiology ProConsult/Thumbnails/" + m_data.ThumbnailName);

        // Prime movers.
        string text = string.Empty;
        // Joins the entries with newlines but adds none after the last: ["A","B","C"] gives
        // "A\nB\nC", and an empty array leaves the text empty.
        for (int i = 0; i < m_data.PrimeMovers.Length; i++)
        {
            text += m_data.PrimeMovers[i];

            if (i + 1 < m_data.PrimeMovers.Length)
            {
                text += "\n";
            }
        }
        m_primeMoversText.text = text;
        // The string passed here must match the child's text, because the measuring indexes
        // prerenderer characters by positions in child.text.
        AssignSpacersToParentText(m_primeMoversText.transform.parent.GetComponent<Text>(), m_primeMoversText, text);
        
        // Other muscles
        text = string.Empty;
        for (int i = 0; i < m_data.OtherMuscles.Length; i++)
        {
            text += m_data.OtherMuscles[i];

            if (i + 1 < m_data.OtherMuscles.Length)
            {
                text += "\n";
            }
        }
        m_otherMusclesText.text = text;
        AssignSpacersToParentText(m_otherMusclesText.transform.parent.GetComponent<Text>(), m_otherMusclesText, text);
        
        // Goniometer axis

        m_goniometerAxisText.text = "Axis: " + m_data.GoniometerAxis;
        // The same concatenated string is rebuilt here so that it matches what was just assigned
        // to the child.
        AssignSpacersToParentText(m_goniometerAxisText.transform.parent.GetComponent<Text>(), m_goniometerAxisText, "Axis: " + m_data.GoniometerAxis);

        // Stationary arm
        m_stationaryArmText.text = "Stationary arm: " + m_data.StationaryArm;
        AssignSpacersToParentText(m_stationaryArmText.transform.parent.GetComponent<Text>(), m_stationaryArmText, "Stationary arm: " + m_data.StationaryArm);

        // Movable arm
        m_movableArmText.text = "Movable arm: " + m_data.MovableArm;
        AssignSpacersToParentText(m_movableArmText.transform.parent.GetComponent<Text>(), m_movableArmText, "Movable arm: " + m_data.MovableArm);

        // RoM
        m_rangeOfMotionText.text = m_data.RangeOfMotion + " degrees";

    }

    public override void PlayMovie()
    {
        MoviePlayerManager moviePlayer = FindObjectOfType<MoviePlayerManager>();
        // Uses the clip stored on the current record, so LoadDataIntoPopup must have run before
        // this is called.
        moviePlayer.LaunchMovie(m_data.Movie);
    }
    
    public override void ScreenDidResize()
    {
        // Wait until the next frame to have the scroll view be reactivated.
        // This helps force the spacer positions to be accurate.
        StartCoroutine(DelayedReloadData());
    }
    
    public override void PrepareForPopupOpen()
    {
        // Reset the scroll view.
        m_scrollingContentView.verticalNormalizedPosition = 1;
        // Resetting to 1 puts the view at the top, and StopMovement discards any inertia left over
        // from the last time the popup was open.
        m_scrollingContentView.StopMovement();
        // This fixes scrollbar not appearing on initial open.
        m_scrollingContentView.enabled = false;
    }

    public override void PopupDidOpen()
    {
        // Re-enabling here completes the disable done in PrepareForPopupOpen, so these two calls
        // must be made in that order.
        m_scrollingContentView.enabled = true;
    }
    
    public override void PopupDidClose()
    {
        // Nothing additional to be done here.
    }

    private void Start()
    {
        m_popupCanvas = m_nameText.GetComponentInParent<Canvas>();
        // The prerenderer must be active, or its text generator is not updated by
        // ForceUpdateCanvases and cannot be measured.
        m_prerendererRoot.SetActive(true);
        m_prerendererRect = m_popupTextPrerenderer.GetComponent<RectTransform>();
    }
    
    private void OnEnable()
    {
        // Registration makes ScreenDidResize fire on resizes only while this component is enabled.
        FindObjectOfType<ScreenResizeManager>().RegisterObjectForResizeAlert(this);
    }
    
    private void OnDisable()
    {
        ScreenResizeManager manager = FindObjectOfType<ScreenResizeManager>();
        // The null check lets OnDisable complete when no ScreenResizeManager is found.
        if (manager != null)
        {
            manager.RemoveObjectForResizeAlert(this);
        }
    }

    /// <summary>
    /// Estimates how many lines the child text wraps to, then writes "_" followed by one "\n_" for
    /// each counted break into the parent, so the parent has one more line than numLines.
    /// </summary>
    private void AssignSpacersToParentText(Text parent, Text child, string inputText)
    {
        // Use prerenderer to measure lengths.
        m_popupTextPrerenderer.text = inputText;
        m_popupTextPrerenderer.font = child.font;
        // Regenerates the prerenderer's character data so the widths read below belong to
        // inputText and its font.
        Canvas.ForceUpdateCanvases();

        // Scan through every word for its width.
        List<float> words = new List<float>();
        // A space or newline closes the current word, and that separator's own width is counted as
        // part of the word.
        float current = 0;
        for (int i = 0; i < child.text.Length; i++)
        {
            // We need to divide the width by the scale factor of the canvas, because it will be amplified by it.
            current += m_popupTextPrerenderer.cachedTextGenerator.characters[i].charWidth / m_popupCanvas.scaleFactor;
            if (child.text[i] == ' ')
            {
                words.Add(current);
                current = 0;
            }
            else if (child.text[i] == '\n')
            {
                words.Add(current);
                // The -1 marker forces a line break in the counting loop below.
                words.Add(-1);
                current = 0;
            }
        }
        words.Add(current);

        // Calculate number of lines.
        int numLines = 0;
        float currentTotal = 0;
        
        // Wrapping is measured against the prerenderer's width, not the parent's.
        float maxWidth = m_prerendererRect.rect.width;

        for (int i = 0; i < words.Count; i++)
        {
            // Example with maxWidth 100 and word widths 40, 50, 30: 40 and 50 fit (total 90), 30
            // pushes the total to 120, so numLines becomes 1 and the parent text is "_\n_". A word
            // that alone exceeds maxWidth also counts a break, even at the start.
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

    private IEnumerator DelayedReloadData()
    {
        // Waits one frame so that the layout settles at the new screen size before anything is
        // measured.
        yield return null;

        // Toggling the prerenderer root off and on forces it to rebuild before LoadDataIntoPopup
        // measures text again.
        m_prerendererRoot.SetActive(false);
        m_prerendererRoot.SetActive(true);

        if (m_data != null)
        {
            LoadDataIntoPopup(m_data);
        }
    }
}
