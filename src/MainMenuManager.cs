/*
 * Drives a menu that is shown and hidden through Animator triggers. Its content is laid out as two
 * side-by-side columns on wide screens, or as a root/detail pair that slides on narrow ones. The
 * layout is chosen one frame after each resize, from the nav bar width. The flags
 * m_screenHasTwoColumns, m_isShowingDetail and m_isAnimating gate ShowDetail, ShowRoot, the
 * left-edge swipe that calls ShowRoot, and the help/credits slide-over panel. Standard transitions
 * run an endless coroutine that follows two public progress values and has to be ended by
 * StopAnimation or HideMainMenu; low-end devices jump straight to the end position instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenuManager : MonoBehaviour, IScreenResizeListener
{
    [SerializeField]
    private Canvas m_menuCanvas = null;
	[SerializeField]
    private Animator m_menuAnimator = null;
	[SerializeField]
    private RectTransform m_navBarRect = null;
	[SerializeField]
    private RectTransform m_contentRootRect = null;
	[SerializeField]
    private RectTransform m_contentDetailRect = null;
	[SerializeField]
    private RectTransform m_slideoverPanelRect = null;
    [SerializeField]
    private GameObject m_creditsRoot = null;
    [SerializeField]
    private GameObject m_helpRoot = null;

    /// <summary>
    /// Width in canvas units of the left column in the two-column layout; the right column gets the
    /// rest of the canvas width.
    /// </summary>
    [SerializeField]
    private int m_leftColumnWidth = 200; // landscape only
    [SerializeField]
    private Button m_backButton = null;
    [SerializeField]
    private Button m_closeButton = null;

    [SerializeField]
    private TouchScript.Gestures.TransformGestures.TransformGesture m_swipeBackGesture = null;

	/// <summary>
	/// Current root/detail transition coroutine, kept so that StopAnimation can stop it.
	/// </summary>
	private IEnumerator m_animationCoroutine = null;
	/// <summary>
	/// Running slide-over coroutine, kept so that it can be stopped before another one starts.
	/// </summary>
	private IEnumerator m_slideoverCoroutine = null;
	/// <summary>
	/// While true, ShowDetail, ShowRoot and the edge swipe do nothing. The standard transitions set
	/// it and leave it set until StopAnimation or HideMainMenu clears it; the slide-over coroutines
	/// clear it themselves when they finish.
	/// </summary>
	private bool m_isAnimating = false;
	private bool m_isShowingDetail = false;
    /// <summary>
    /// Read every frame by the endless transition coroutines: 0 leaves a column at its start and 1
    /// puts it at its target. In this class they are only reset to 0 and read, so the columns move
    /// only as far as these values are advanced from elsewhere.
    /// </summary>
    public float m_animationProgressRoot = 0;
    public float m_animationProgressDetail = 0;

    /// <summary>
    /// Set by the layout methods; when true, sliding transitions and the edge swipe are ignored.
    /// </summary>
    private bool m_screenHasTwoColumns = true;

    #region INTERFACE

    public void ShowMainMenu()
    {
		// Relies on Start having cached the camera controller and content manager; both are null
		// before then.
		m_menuAnimator.SetTrigger("ShowMenu");
		m_cameraController.WindowWasOpened();

        m_contentManager.Clear();
    }

    public void HideMainMenu()
    {
		// Ends any endless transition or slide-over coroutine and clears both flags; otherwise
		// m_isAnimating could stay true and block transitions the next time the menu opens.
		StopAllCoroutines();
		m_isAnimating = false;
		m_isShowingDetail = false;

		m_menuAnimator.SetTrigger("HideMenu");
		m_cameraController.WindowWasClosed();

		// Recomputes the layout a tenth of a second later; because m_isShowingDetail is now false,
		// a single-column layout puts the root back at 0.
		Invoke("ScreenDidResize",0.1f);
    }

    public void ShowDetail()
    {
    	// Acts only in the single-column layout, only from the root state, and only when no
    	// transition is running.
    	if(m_screenHasTwoColumns || m_isShowingDetail || m_isAnimating)
        {
            return;
        }

		DeviceToggler deviceToggler = FindObjectOfType<DeviceToggler>();
		// The low-end path places the columns at once and swaps the buttons after 0.3 seconds; the
		// standard path follows the progress values until it is stopped.
		if(deviceToggler.IsUsingLowEndDevice)
        {
			m_menuAnimator.SetTrigger("ShowDetailEfficient");
			m_animationCoroutine = AnimateShowDetailEfficient();
		}
        else
        {
			m_isAnimating = true;
			m_menuAnimator.SetTrigger("ShowDetail");
			m_animationCoroutine = AnimateShowDetail();
		}

		// Set right away, so a layout pass during the transition already places the columns for
		// the detail state.
		m_isShowingDetail = true;

		StartCoroutine(m_animationCoroutine);
    }

    public void ShowRoot()
    {
		// Mirror of ShowDetail: acts only in the single-column layout, while the detail column
		// shows and nothing is animating.
		if(m_screenHasTwoColumns || !m_isShowingDetail || m_isAnimating)
        {
            return;
        }

		DeviceToggler deviceToggler = FindObjectOfType<DeviceToggler>();
		if(deviceToggler.IsUsingLowEndDevice)
        {
			m_menuAnimator.SetTrigger("ShowRootEfficient");
			m_animationCoroutine = AnimateShowRootEfficient();
		}
        else
        {
			m_isAnimating = true;
			m_menuAnimator.SetTrigger("ShowRoot");
			m_animationCoroutine = AnimateShowRoot();
		}

		m_isShowingDetail = false;

		StartCoroutine(m_animationCoroutine);
    }

    public void ShowHelp()
    {
        m_creditsRoot.SetActive(false);
        m_helpRoot.SetActive(true);

        // The slide-over coroutine clears this flag when it ends; until then, column transitions
        // and swipes are ignored.
        m_isAnimating = true;
        StartSlideoverAnimation(ShowSlideoverPanel());
    }

    public void ShowCredits()
    {
        m_creditsRoot.SetActive(true);
        m_helpRoot.SetActive(false);

        m_isAnimating = true;
        StartSlideoverAnimation(ShowSlideoverPanel());
    }

    public void CloseCreditsHelp()
    {
        m_isAnimating = true;
        StartSlideoverAnimation(DismissSlideoverPanel());
    }

    /// <summary>
    /// Stops the slide-over animation still running, so that it cannot undo the new one.
    /// </summary>
    private void StartSlideoverAnimation(IEnumerator animation)
    {
        if(m_slideoverCoroutine != null)
        {
            StopCoroutine(m_slideoverCoroutine);
        }
        m_slideoverCoroutine = animation;
        StartCoroutine(m_slideoverCoroutine);
    }

    private IEnumerator ShowSlideoverPanel()
    {
        // The panel starts one screen height below its resting place, in canvas units: for
        // example, a 1920 pixel high screen at scale factor 2 gives -960.
        Vector2 offsetMin = new Vector2(0, -Screen.height / m_menuCanvas.scaleFactor);
        Vector2 offsetMax = new Vector2(0, -Screen.height / m_menuCanvas.scaleFactor);
        m_slideoverPanelRect.offsetMin = offsetMin;
        m_slideoverPanelRect.offsetMax = offsetMax;
        m_slideoverPanelRect.gameObject.SetActive(true);

        // Every scroll view is reset to its top so the panel opens at its start.
        ScrollRect[] scrollingRects = m_slideoverPanelRect.GetComponentsInChildren<ScrollRect>();
        foreach (ScrollRect rect in scrollingRects)
        {
            rect.StopMovement();
            rect.verticalNormalizedPosition = 1.0f;
        }

        float animationDuration = 0.35f;
        float animationTime = 0.0f;
        float percent = 0.0f;

        // The panel stays active at its start position for one frame before it moves.
        yield return null;

        while (animationTime < animationDuration)
        {
            // Each frame moves the remaining distance by a growing fraction, so the motion slows
            // toward the end. The first frame uses 0 and does not move; with a deltaTime of 0.035
            // the fraction grows by 0.1 per frame, over about ten frames.
            offsetMin = Vector2.Lerp(offsetMin, Vector2.zero, percent);
            offsetMax = Vector2.Lerp(offsetMax, Vector2.zero, percent);
            m_slideoverPanelRect.offsetMin = offsetMin;
            m_slideoverPanelRect.offsetMax = offsetMax;

            percent += (Time.deltaTime / animationDuration);
            animationTime += Time.deltaTime;
            yield return null;
        }

        yield return null;

        // Snaps to rest, because the loop can end before the offsets reach zero exactly.
        m_slideoverPanelRect.offsetMin = Vector2.zero;
        m_slideoverPanelRect.offsetMax = Vector2.zero;
        m_isAnimating = false;
    }

    private IEnumerator DismissSlideoverPanel()
    {
        Vector2 offsetMin = Vector2.zero;
        Vector2 offsetMax = Vector2.zero;

        // The target is the same off-screen position that the show animation starts from.
        Vector2 targetMin = new Vector2(0, -Screen.height / m_menuCanvas.scaleFactor);
        Vector2 targetMax = new Vector2(0, -Screen.height / m_menuCanvas.scaleFactor);

        float animationDuration = 0.35f;
        float animationTime = 0.0f;
        float percent = 0.0f;

        while (animationTime < animationDuration)
        {
            offsetMin = Vector2.Lerp(offsetMin, targetMin, percent);
            offsetMax = Vector2.Lerp(offsetMax, targetMax, percent);
            m_slideoverPanelRect.offsetMin = offsetMin;
            m_slideoverPanelRect.offsetMax = offsetMax;

            percent += (Time.deltaTime / animationDuration);
            animationTime += Time.deltaTime;
            yield return null;
        }

        m_slideoverPanelRect.offsetMin = targetMin;
        m_slideoverPanelRect.offsetMax = targetMax;

        // The panel is deactivated only after it reaches the off-screen position.
        m_slideoverPanelRect.gameObject.SetActive(false);
        m_isAnimating = false;
    }

    public void StopAnimation()
    {
        // Ends the endless standard transition, leaving the columns where its last frame put them,
        // and unblocks transitions and swipes.
        StopCoroutine(m_animationCoroutine);
        m_isAnimating = false;
    }

    #endregion

    #region LIFECYCLE

	public void ScreenDidResize()
    {
        // Runs as a coroutine so that it can wait a frame before reading the nav bar width.
        StartCoroutine(ChooseColumnLayout());
    }

    private void Start()
    {
		// Moves the nav bar down 20 units and lowers the top edges of the credits and help roots
		// by 20; both column layouts also take the same 20 off their heights.
		Vector2 offsetMax = m_navBarRect.offsetMax;
		offsetMax.y -= 20.0f;
		m_navBarRect.offsetMax = offsetMax;
		Vector2 offsetMin = m_navBarRect.offsetMin;
		offsetMin.y -= 20.0f;
		m_navBarRect.offsetMin = offsetMin;

		RectTransform creditsRootRect = m_creditsRoot.GetComponent<RectTransform>();
		offsetMax = creditsRootRect.offsetMax;
		offsetMax.y -= 20.0f;
		creditsRootRect.offsetMax = offsetMax;

		RectTransform helpRootRect = m_helpRoot.GetComponent<RectTransform>();
		offsetMax = helpRootRect.offsetMax;
		offsetMax.y -= 20.0f;
		helpRootRect.offsetMax = offsetMax;

		// Cached here for ShowMainMenu and HideMainMenu.
		m_contentManager = FindObjectOfType<MainMenuContentManager>();
		m_cameraController = FindObjectOfType<CameraController>();

        // Chooses the first layout after the references are cached.
        ScreenDidResize();
    }

	private void OnEnable()
    {
		// There is no null check here, unlike in OnDisable, so a ScreenResizeManager must exist
		// whenever this component is enabled.
		FindObjectOfType<ScreenResizeManager>().RegisterObjectForResizeAlert(this);

        // The gesture's start and each of its updates go to the same handler, which tells them
        // apart by gesture state.
        m_swipeBackGesture.TransformStarted += EdgeSwipeGestureHandler;
        m_swipeBackGesture.Transformed += EdgeSwipeGestureHandler;
    }

	private void OnDisable()
    {
		ScreenResizeManager screenResizeManager = FindObjectOfType<ScreenResizeManager>();
        // Unregistering is skipped when no manager is found.
        if(screenResizeManager != null)
        {
			screenResizeManager.RemoveObjectForResizeAlert(this);
        }

        m_swipeBackGesture.TransformStarted -= EdgeSwipeGestureHandler;
        m_swipeBackGesture.Transformed -= EdgeSwipeGestureHandler;
    }

    #endregion

    #region COLUMNS

    private IEnumerator ChooseColumnLayout()
    {
        // grouped layouts need a frame of padding to work correctly
        yield return null;

        // Compares the nav bar width in its own rect units: above 450 gives two columns; 450 or
        // less gives one.
        if(m_navBarRect.rect.width > 450)
        {
            SetDoubleColumnLayout();
        }
        else
        {
            SetSingleColumnLayout();
        }
    }

    private void SetSingleColumnLayout()
    {

        // size column views to fill the screen
        Vector2 columnSize = new Vector2(m_menuCanvas.pixelRect.width / m_menuCanvas.scaleFactor, m_menuCanvas.pixelRect.height / m_menuCanvas.scaleFactor - m_navBarRect.sizeDelta.y);
        // Takes off the same 20 units the nav bar was moved in Start. Example: 1080x1920 pixels at
        // scale 2 with a 44 unit nav bar gives a column of 540 by 896.
        columnSize.y -= 20.0f;

        if(m_isShowingDetail)
        {
            // In the detail state the root sits one column width to the left, off screen, and the
            // back button shows; otherwise the root sits at 0 and the close button shows.
            m_contentRootRect.offsetMin = new Vector2(-columnSize.x, m_contentRootRect.offsetMin.y);

    		ActivateBackButton();
        }
        else
        {
            m_contentRootRect.offsetMin = new Vector2(0, m_contentRootRect.offsetMin.y);

    		ActivateCloseButton();
        }
        m_contentRootRect.offsetMax = m_contentRootRect.offsetMin + columnSize;

        // The detail column starts at the root's right edge: with a 540 wide column, a root at
        // -540..0 puts the detail at 0..540, and a root at 0..540 puts it at 540..1080.
        m_contentDetailRect.offsetMin = new Vector2(m_contentRootRect.offsetMax.x, m_contentDetailRect.offsetMin.y);
        m_contentDetailRect.offsetMax = m_contentDetailRect.offsetMin + columnSize;
        m_screenHasTwoColumns = false;
    }

    private void SetDoubleColumnLayout()
    {
        // size column views to fill the screen
        Vector2 leftColumnSize = new Vector2(m_leftColumnWidth, m_menuCanvas.pixelRect.height / m_menuCanvas.scaleFactor - m_navBarRect.sizeDelta.y);
        // The right column takes the remaining width: a 1024 unit canvas with a 200 unit left
        // column leaves 824.
        Vector2 rightColumnSize = new Vector2(m_menuCanvas.pixelRect.width / m_menuCanvas.scaleFactor - m_leftColumnWidth, m_menuCanvas.pixelRect.height / m_menuCanvas.scaleFactor - m_navBarRect.sizeDelta.y);

        leftColumnSize.y -= 20.0f;
        rightColumnSize.y -= 20.0f;

        // m_isShowingDetail is not reset here, so going back to one column restores whichever
        // state was last shown.
        m_contentRootRect.offsetMin = new Vector2(0, 0);
        m_contentRootRect.offsetMax = m_contentRootRect.offsetMin + leftColumnSize;

        m_contentDetailRect.offsetMin = new Vector2(m_leftColumnWidth, 0);
        m_contentDetailRect.offsetMax = m_contentDetailRect.offsetMin + rightColumnSize;

		ActivateCloseButton();

        m_screenHasTwoColumns = true;
    }

    public void ActivateBackButton()
    {
        m_backButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(false);
    }

    public void ActivateCloseButton()
    {
        m_backButton.gameObject.SetActive(false);
        m_closeButton.gameObject.SetActive(true);
    }

    private IEnumerator AnimateShowDetail()
    {
        m_animationProgressRoot = 0.0f;
        m_animationProgressDetail = 0.0f;

        // The root column's width is both the slide distance and the width both columns keep while
        // they move.
        float columnWidth = m_contentRootRect.rect.width;
        
        Vector2 newRootMin = m_contentRootRect.offsetMin;
        Vector2 newRootMax = m_contentRootRect.offsetMax;
        Vector2 newDetailMin = m_contentDetailRect.offsetMin;
        Vector2 newDetailMax = m_contentDetailRect.offsetMax;
        float oldRootMinX = newRootMin.x;
        float oldDetailMinX = newDetailMin.x;
        float targetRootMinX = -columnWidth;
        float targetDetailMinX = 0;

        // make sure both inner buttons are visible
        m_backButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(true);

        // Never ends by itself: it places both columns from the progress values every frame until
        // StopAnimation or StopAllCoroutines stops it. Example: a root starting at 0 with a 540
        // column, at progress 0.5, sits at -270..270.
        while(true)
        {
            newRootMin.x = oldRootMinX + ((targetRootMinX - oldRootMinX) * m_animationProgressRoot);
            newRootMax.x = newRootMin.x + columnWidth;
            newDetailMin.x = oldDetailMinX + ((targetDetailMinX - oldDetailMinX) * m_animationProgressDetail);
            newDetailMax.x = newDetailMin.x + columnWidth;

            m_contentRootRect.offsetMin = newRootMin;
            m_contentRootRect.offsetMax = newRootMax;
            m_contentDetailRect.offsetMin = newDetailMin;
            m_contentDetailRect.offsetMax = newDetailMax;

            yield return null;
        }
    }

    private IEnumerator AnimateShowDetailEfficient()
    {
        float columnWidth = m_contentRootRect.rect.width;
        
        Vector2 newRootMin = m_contentRootRect.offsetMin;
        Vector2 newRootMax = m_contentRootRect.offsetMax;
        Vector2 newDetailMin = m_contentDetailRect.offsetMin;
        Vector2 newDetailMax = m_contentDetailRect.offsetMax;
        float oldRootMinX = newRootMin.x;
        float oldDetailMinX = newDetailMin.x;
        float targetRootMinX = -columnWidth;
        float targetDetailMinX = 0;

        // This reduces to the target values, so the columns jump straight to their end position.
        newRootMin.x = oldRootMinX + targetRootMinX - oldRootMinX;
        newRootMax.x = newRootMin.x + columnWidth;
        newDetailMin.x = oldDetailMinX + targetDetailMinX - oldDetailMinX;
        newDetailMax.x = newDetailMin.x + columnWidth;

        m_contentRootRect.offsetMin = newRootMin;
        m_contentRootRect.offsetMax = newRootMax;
        m_contentDetailRect.offsetMin = newDetailMin;
        m_contentDetailRect.offsetMax = newDetailMax;

        // make sure both inner buttons are visible
        m_backButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(true);

        // wait until animation is done
        yield return new WaitForSeconds(0.3f);

		// After the wait, only the back button stays visible.
		ActivateBackButton();
    }

    private IEnumerator AnimateShowRoot()
    {
        m_animationProgressRoot = 0.0f;
        m_animationProgressDetail = 0.0f;

        float columnWidth = m_contentRootRect.rect.width;
        
        Vector2 newRootMin = m_contentRootRect.offsetMin;
        Vector2 newRootMax = m_contentRootRect.offsetMax;
        Vector2 newDetailMin = m_contentDetailRect.offsetMin;
        Vector2 newDetailMax = m_contentDetailRect.offsetMax;
        float oldRootMinX = newRootMin.x;
        float oldDetailMinX = newDetailMin.x;
        float targetRootMinX = 0;
        // The reverse of AnimateShowDetail: the root returns to 0 and the detail column moves one
        // column width to the right.
        float targetDetailMinX = columnWidth;

        // make sure both inner buttons are visible
        m_backButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(true);

        while(true)
        {
            newRootMin.x = oldRootMinX + ((targetRootMinX - oldRootMinX) * m_animationProgressRoot);
            newRootMax.x = newRootMin.x + columnWidth;
            newDetailMin.x = oldDetailMinX + ((targetDetailMinX - oldDetailMinX) * m_animationProgressDetail);
            newDetailMax.x = newDetailMin.x + columnWidth;

            m_contentRootRect.offsetMin = newRootMin;
            m_contentRootRect.offsetMax = newRootMax;
            m_contentDetailRect.offsetMin = newDetailMin;
            m_contentDetailRect.offsetMax = newDetailMax;

            yield return null;
        }
    }

    private IEnumerator AnimateShowRootEfficient()
    {
        float columnWidth = m_contentRootRect.rect.width;
        
        Vector2 newRootMin = m_contentRootRect.offsetMin;
        Vector2 newRootMax = m_contentRootRect.offsetMax;
        Vector2 newDetailMin = m_contentDetailRect.offsetMin;
        Vector2 newDetailMax = m_contentDetailRect.offsetMax;
        float oldRootMinX = newRootMin.x;
        float oldDetailMinX = newDetailMin.x;
        float targetRootMinX = 0;
        float targetDetailMinX = columnWidth;

        // Again reduces to the targets: the root snaps to 0 and the detail column to one column
        // width to the right.
        newRootMin.x = oldRootMinX + targetRootMinX - oldRootMinX;
        newRootMax.x = newRootMin.x + columnWidth;
        newDetailMin.x = oldDetailMinX + targetDetailMinX - oldDetailMinX;
        newDetailMax.x = newDetailMin.x + columnWidth;

        m_contentRootRect.offsetMin = newRootMin;
        m_contentRootRect.offsetMax = newRootMax;
        m_contentDetailRect.offsetMin = newDetailMin;
        m_contentDetailRect.offsetMax = newDetailMax;

        // make sure both inner buttons are visible
        m_backButton.gameObject.SetActive(true);
        m_closeButton.gameObject.SetActive(true);

        // wait until animation is done
        yield return new WaitForSeconds(0.3f);

		// Only the close button remains once the root is back.
		ActivateCloseButton();
    }

    #endregion

    #region EDGE SWIPE BACK

    /// <summary>
    /// Handles both the start and the updates of the back swipe, and only in the single-column
    /// layout.
    /// </summary>
    private void EdgeSwipeGestureHandler(object sender, System.EventArgs e)
    {
        // ignore animating menu transition
        if(m_screenHasTwoColumns || m_isAnimating) return;

        var gesture = (TouchScript.Gestures.TransformGestures.TransformGesture)sender;

        // Records where the touch began, in normalized screen coordinates.
        if(gesture.State == TouchScript.Gestures.Gesture.GestureState.Began)
        {
            m_swipeBackStartPos = gesture.NormalizedScreenPosition;
        }
        else if(m_swipeBackStartPos.x < 0.2f)
        {
            // Only swipes that start in the left fifth of the screen, with x below 0.2, count.
            Vector2 delta = gesture.NormalizedScreenPosition - m_swipeBackStartPos;
            float yThreshold = 0.1f;
            // Vertical drift beyond 0.1 cancels the gesture. Setting the start to Vector2.one puts
            // x at 1, so later updates of this touch are ignored until a new Began.
            if(delta.y > yThreshold || delta.y < -yThreshold)
            {
                m_swipeBackStartPos = Vector2.one;
                gesture.Cancel();
            }
            else if(delta.x > 0.1f)
            {
		        // A rightward move of more than 0.1 returns to the root; the start is then reset
		        // so the same swipe cannot trigger again.
		        ShowRoot();
                m_swipeBackStartPos = Vector2.one;
            }
        }
    }

    /// <summary>
    /// Normalized start of the current swipe, or Vector2.one once that swipe has been used or
    /// cancelled.
    /// </summary>
    Vector2 m_swipeBackStartPos;

    #endregion

    /// <summary>
    /// Found in Start; null until then.
    /// </summary>
    private CameraController m_cameraController = null;
    private MainMenuContentManager m_contentManager = null;
}
