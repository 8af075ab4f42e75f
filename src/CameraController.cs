using UnityEngine;
using System.Collections;

using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;

public class CameraController : MonoBehaviour, IScreenResizeListener {

	// Configurable values, controlling the camera's bounds
	[SerializeField]				float m_minCameraZoomVal		= -2f;
	[SerializeField]				float m_maxCameraZoomVal		= -0.6f;
	[SerializeField]				float m_maxVerticalPan		= 0.8f;


	// Hard-coded rotation multiplier
	private float m_rotMultiplier					= -0.5625f;


	// A multiplier for vertical positioning, which must be calculated
	private float m_panMultiplier					= 0f;


	// A cached count of the number of windows that are open, so the camera knows when
	// it can/cannot move.
	private int m_windowsOpen						= 0;

	// References to the transform gestures
	[SerializeField]		TransformGesture m_transformGestureRecognizer;




	// References to cameras and transforms
	[SerializeField]		Camera		m_camera;
	[SerializeField]		GameObject	m_cameraTarget;


	public Camera Camera {
		get { return m_camera; }
	}
	
	private Vector3			m_startingCameraPosition;
	private Vector3			m_startingTargetPosition;
	private Vector3			m_startingTargetRotation;

	private Vector3			m_currentCameraPosition;
	private Vector3			m_currentTargetPosition;
	private Vector3			m_currentTargetRotation;
	private bool			m_isAnimating;


	private Transform		m_cameraTransform;
	private Transform		m_targetTransform;










	public void AnimateToView(float cameraZoom, Vector3 targetPosition, Vector3 targetRotation) {
		// A request that arrives during an animation is dropped, not queued.
		if (m_isAnimating) { return; }

		// Toggle off gestures
		m_isAnimating = true;


		// Configure the current position state as it exists
		m_currentCameraPosition		= m_cameraTransform.localPosition;
		m_currentTargetPosition		= m_targetTransform.localPosition;
		m_currentTargetRotation		= m_targetTransform.localEulerAngles;


		// Since the popup will need to rotate the target to center a given body, it's highly
		// desirable to have it rotate in the shortest direction necessary, instead of spinning 360
		// degrees past the 270 -> 0 transition. 
		//
		// To handle this in PerformCameraAnimation, it should be sufficient just to correct the end
		// coordinates based on the difference between the targetRotation.y and current rotation.
		//
		// This may cause some inaccuracy in very rare cases, but it's a pretty safe assumption.
		float rotationModifier		= targetRotation.y - m_targetTransform.localEulerAngles.y;
		if (rotationModifier > 180f) {
			targetRotation					= new Vector3(targetRotation.x, targetRotation.y - 360f, targetRotation.z);
		}
		else if (rotationModifier < -180f) {
			targetRotation					= new Vector3(targetRotation.x, targetRotation.y + 360f, targetRotation.z);
		}



		// Animate the camera into position based on the view passed in
		StartCoroutine(PerformCameraAnimation(cameraZoom, targetPosition, targetRotation));
	}

	public void ResetView() {
		// Only the starting z is passed; PerformCameraAnimation keeps the current camera x and y.
		AnimateToView(m_startingCameraPosition.z, m_startingTargetPosition, m_startingTargetRotation);
	}



	// This function is used for assigning camera limits based on the current screen resolution.
	// Since the app is in portrait mode, it's sufficent to use the vertical field of view with the
	// screen height (since WorldToScreenPoint returns screen-oriented coordinates, which would throw
	// off the calculations otherwise). Dividing the max vertical pan by that height gives a multiplier
	// between pixels and world units.
	public void ScreenDidResize() {
		var viewTopMid		= m_camera.WorldToScreenPoint(new Vector3(0, m_maxVerticalPan, m_targetTransform.position.z));
		var viewBotMid		= m_camera.WorldToScreenPoint(new Vector3(0, -m_maxVerticalPan, m_targetTransform.position.z));

		float screenHeight	= viewTopMid.y - viewBotMid.y;

		// The range is ((camPos y - max pan) - (camPos + max pan)) => (2 * m_maxVertPan)
		m_panMultiplier 	= (m_maxVerticalPan / screenHeight) * 2f;
	}

	public void WindowWasOpened() {
		++m_windowsOpen;
	}

	public void WindowWasClosed() {
		--m_windowsOpen;
	}

	


	private void Start() {
		m_cameraTransform			= m_camera.gameObject.transform;
		m_targetTransform			= m_cameraTarget.transform;


		// Record the current state of things to be able to quickly reset the camera if needed.
		m_startingCameraPosition	= m_cameraTransform.localPosition;
		m_startingTargetPosition	= m_targetTransform.localPosition;
		m_startingTargetRotation	= m_targetTransform.localEulerAngles;


		// Register for resize notifications
		FindObjectOfType<ScreenResizeManager>().RegisterObjectForResizeAlert(this);
		// Called once now so the multiplier is set before the first gesture; until then it is zero
		// and pans do nothing.
		ScreenDidResize();
	}

	private void OnEnable() {
		// Both handlers read the same gesture event, so one drag can pan, rotate and zoom
		// together.
		m_transformGestureRecognizer.Transformed += PanGestureHandler;
		m_transformGestureRecognizer.Transformed += PinchGestureHandler;
	}

	private void OnDisable() {
		m_transformGestureRecognizer.Transformed -= PanGestureHandler;
		m_transformGestureRecognizer.Transformed -= PinchGestureHandler;
	}


	// The pan gesture rotates horizontally and pans vertically, keeping the vertical position
	// within the allowed range.
	private void PanGestureHandler(object sender, System.EventArgs e) {
		// The model stays still behind an open window and while a view animation runs
		if (m_windowsOpen > 0 || m_isAnimating) { return; }

		TransformGesture gesture		= (TransformGesture)sender;


		// Use the change in position instead of the absolute position
		Vector2 previousScreenPosition	= gesture.PreviousScreenPosition;
		Vector2 screenPosition			= gesture.ScreenPosition;

		Vector2 delta					= screenPosition - previousScreenPosition;


		// Multiply in our multipliers to get the change that should be applied
		float verticalDelta				= delta.y * m_panMultiplier;
		float horizontalDelta			= delta.x * m_rotMultiplier;


		// We want to restrict the y position between its original position plus/minus the maximum
		// vertical pan. This range should be constant, except if the screen has dropped to below
		// 1x or above 2x scale.
		float newTargetY				= Mathf.Clamp(m_currentTargetPosition.y + verticalDelta,
													  m_startingTargetPosition.y - m_maxVerticalPan,
													  m_startingTargetPosition.y + m_maxVerticalPan);


		// We want no particular limit on rotation since we're just circling around the target
		float newTargetY_Rota			= m_currentTargetRotation.y + horizontalDelta;


		// Set the transform properties to their new values
		m_targetTransform.localPosition		= new Vector3(m_targetTransform.localPosition.x,
															newTargetY,
															m_targetTransform.localPosition.z);

		m_currentTargetPosition				= m_targetTransform.localPosition;


		m_targetTransform.localEulerAngles	= new Vector3(m_targetTransform.localEulerAngles.x,
															newTargetY_Rota,
															m_targetTransform.localEulerAngles.z);

		// Reads back the wrapped euler angle, so the cached rotation always stays in 0 to 360.
		m_currentTargetRotation				= m_targetTransform.localEulerAngles;
	}



	private void AdjustScale(float deltaScale) {
		Vector3 currentCameraPosition	= m_cameraTransform.localPosition;
		// Larger deltaScale moves the camera back toward the negative z limit, within min -2 and
		// max -0.6.
		currentCameraPosition.z			= Mathf.Clamp(currentCameraPosition.z - deltaScale,
															m_minCameraZoomVal,
															m_maxCameraZoomVal);

		m_cameraTransform.localPosition	= currentCameraPosition;
	}


	// Pinch gestures can only change the camera's distance to the target.
	private void PinchGestureHandler(object sender, System.EventArgs e) {
		if (m_windowsOpen > 0 || m_isAnimating) { return; }

		TransformGesture gesture		= (TransformGesture)sender;

		// Clamp between 0 and 1.2, since we're dealing with a scale factor
		float localDeltaScale			= Mathf.Clamp(gesture.DeltaScale, 0f, 1.2f);

		AdjustScale(1f - localDeltaScale);
	}

	private IEnumerator PerformCameraAnimation(float cameraZoom, Vector3 targetPosition, Vector3 targetRotation) {
		// Update and constrain our animation progress over a second
		float completion					= 0f;

		// Animation will take a length of time that feels nice
		const float kAnimationTime			= 0.7f;


		
		Vector3 cameraFinalPosition			= new Vector3(m_currentCameraPosition.x,
															m_currentCameraPosition.y,
															cameraZoom);


		do {
			// Progress accumulates per frame so the length is 0.7 s whatever the framerate; the
			// last step may pass 1, and SmoothStep clamps it.
			completion						+= Time.deltaTime / kAnimationTime;
			float step						= Mathf.SmoothStep(0f, 1f, completion);

			m_cameraTransform.localPosition	= Vector3.Lerp(m_currentCameraPosition, cameraFinalPosition, step);

			m_targetTransform.localPosition		= Vector3.Lerp(m_currentTargetPosition,
																targetPosition,
																step);

			// Plain euler lerp works only because AnimateToView already moved the target y within
			// 180 degrees of the current y.
			m_targetTransform.localEulerAngles	= Vector3.Lerp(m_currentTargetRotation,
																targetRotation,
																step);

			
			// Wait a frame
			yield return null;
		} while (completion < 1f);



		// Update our cached values now that the pan has finished
		m_currentCameraPosition			= m_cameraTransform.localPosition;
		m_currentTargetPosition			= m_targetTransform.localPosition;
		m_currentTargetRotation			= m_targetTransform.localEulerAngles;
		m_isAnimating					= false;
	}
}
