/*
 * Sizes and places a world-space object so that it keeps a fixed or screen-relative size and an
 * edge, centre or object anchor on screen, and recomputes this whenever the ScreenResizeManager
 * calls ScreenDidResize. Configured sizes and offsets are in points and are scaled to pixels by
 * DPI. Each resize converts them through the camera into world units, writes the size into
 * localScale, and then positions the object using that scale. Elements anchored to another element
 * register with it in Awake and are moved only when it moves, so anchor chains update from the
 * root outward.
 */
using UnityEngine;

public class AdaptableScreenSizeElement : MonoBehaviour, IScreenResizeListener
{
	/// <summary>
	/// Chooses, per axis, whether the matching size or offset is a fraction of the screen (true) or
	/// an absolute point value (false).
	/// </summary>
	[System.Serializable]
	public class VectorBool
	{
		public bool x;
		public bool y;
	}

	/// <summary>
	/// Pixel clamp range applied after a relative value has been multiplied by the screen size; the
	/// defaults leave it effectively unbounded. ConvertPointsToPixels scales it by DPI, so it is
	/// authored in points.
	/// </summary>
	[System.Serializable]
	public class MinMax
	{
		public float min=0;
		public float max=99999f;
	}
	
	/// <summary>
	/// Applied only when both size axes are relative; NONE leaves the two axes independent.
	/// </summary>
	public enum AspectRatioConstraint
	{
		NONE,
		CONSTRAIN_HEIGHT_TO_WIDTH,
		CONSTRAIN_WIDTH_TO_HEIGHT,
		USE_SMALLEST_SCREEN_EDGE,
		USE_LARGEST_SCREEN_EDGE,
		FIT_BOTH
	}
	
	/// <summary>
	/// Screen styles place the element against the screen; the OBJECT_ styles place it beside or on
	/// m_horizontalAnchorObject, which must carry its own AdaptableScreenSizeElement.
	/// </summary>
	public enum HorizontalAnchorStyle {
		LEFT,
		CENTER,
		RIGHT,
		OBJECT_LEFT,
		OBJECT_CENTER,
		OBJECT_RIGHT
	}
	
	public enum VerticalAnchorStyle {
		TOP,
		CENTER,
		BOTTOM,
		OBJECT_TOP,
		OBJECT_CENTER,
		OBJECT_BOTTOM
	}
	
	public HorizontalAnchorStyle m_horizontalAnchorStyle;
	public VerticalAnchorStyle m_verticalAnchorStyle;
	
	public GameObject m_horizontalAnchorObject;
	public GameObject m_verticalAnchorObject;
	
	public Vector2 m_size;
	public VectorBool m_sizeIsRelative;
	public MinMax m_horizontalSizeBounds;
	public MinMax m_verticalSizeBounds;
	public AspectRatioConstraint m_aspectRatioConstraint;
	/// <summary>
	/// Width divided by height: the height is derived as width / ratio and the width as height *
	/// ratio, so 2 means twice as wide as tall.
	/// </summary>
	public float m_aspectRatio = 1;
	
	public Vector2 m_offset;
	public VectorBool m_offsetIsRelative;
	public MinMax m_horizontalOffsetBounds;
	public MinMax m_verticalOffsetBounds;
	
	public Camera m_screenCamera;
	
	Transform m_transform;
	float m_realDPI;
	/// <summary>
	/// DPI factor already multiplied into the serialized values. It starts at 1 because inspector
	/// values are unscaled points, and it lets a later DPI change apply only the difference.
	/// </summary>
	float m_appliedScaleFactor = 1f;
	
	/// <summary>
	/// Elements that use this object as their OBJECT_ anchor on that axis; they are repositioned
	/// right after this one moves.
	/// </summary>
	System.Collections.Generic.List<AdaptableScreenSizeElement> m_horizontalDependencies = new System.Collections.Generic.List<AdaptableScreenSizeElement>();
	System.Collections.Generic.List<AdaptableScreenSizeElement> m_verticalDependencies = new System.Collections.Generic.List<AdaptableScreenSizeElement>();
	
	/// <summary>
	/// Awake replaces this with 163 before the first conversion, so 163 is the DPI at which one
	/// point equals one pixel.
	/// </summary>
	float m_defaultDPI = 72f;
	float m_webHorizontalMin = 50f;
	float m_webHorizontalMax = 70f;
	float m_webVerticalMin = 50f;
	float m_webVerticalMax = 70f;
	
	/// <summary>
	/// The size is updated before the position because every positioning case uses localScale/2 as
	/// the half extent. An axis with an object anchor is skipped here; it moves when its anchor's
	/// update walks the dependency list.
	/// </summary>
	public void ScreenDidResize() {
		m_screenCamera.Render();
		UpdateSize();
		Vector3 updatedOffset = CalculateOffset();
		if(!RequiresHorizontalAnchor()) {
			UpdateHorizontalPosition(updatedOffset.x);
		}
		if(!RequiresVerticalAnchor()) {
			UpdateVerticalPosition(updatedOffset.y);
		}
	}
	
	public void AddHorizontalDependency(AdaptableScreenSizeElement newDependent) {
		m_horizontalDependencies.Add(newDependent);
	}

	public void AddVerticalDependency(AdaptableScreenSizeElement newDependent) {
		m_verticalDependencies.Add(newDependent);
	}
	
	/// <summary>
	/// Called by the anchor element after it has moved. Only the position on that axis is
	/// recomputed; the size stays as the last resize set it.
	/// </summary>
	public void HorizontalReferenceUpdated() {
		m_screenCamera.Render();
		UpdateHorizontalPosition(CalculateOffset().x);
	}

	public void VerticalReferenceUpdate() {
		m_screenCamera.Render();
		UpdateVerticalPosition(CalculateOffset().y);
	}
	
	/// <summary>
	/// Sizes and offsets already hold the current DPI's scale, so only the change to the new DPI is
	/// applied to them.
	/// </summary>
	public void ManualUpdateDPI(float newDPI) {
		m_realDPI = newDPI;
		ConvertPointsToPixels();
		ScreenDidResize();
	}
	
	/// <summary>
	/// Registration needs the anchor object to have an AdaptableScreenSizeElement; otherwise
	/// GetComponent returns null and the call throws.
	/// </summary>
	void Awake() {
		if(m_screenCamera==null) {
			m_screenCamera = Camera.main;
			Debug.LogWarning("MISSING SCREEN CAMERA: don't forget to assign a camera to "+gameObject.name+"'s AdaptableScreenSizeElement script.  If using the main camera, you can safely ignore this message.");
		}
		
		if(RequiresHorizontalAnchor() && m_horizontalAnchorObject!=null) {
			m_horizontalAnchorObject.GetComponent<AdaptableScreenSizeElement>().AddHorizontalDependency(this);
		}
		
		if(RequiresVerticalAnchor() && m_verticalAnchorObject!=null) {
			m_verticalAnchorObject.GetComponent<AdaptableScreenSizeElement>().AddVerticalDependency(this);
		}
		
		m_realDPI = Screen.dpi;
		m_defaultDPI = 163f;
		// Screen.dpi is 0 when the platform doesn't report it; points are then taken as pixels.
		if(m_realDPI == 0) {
			m_realDPI = m_defaultDPI;
		}
		
		m_transform = transform;
		
		// This must come before the first ScreenDidResize, so layout uses pixel values.
		ConvertPointsToPixels();
		
		ScreenDidResize();
	}
	
	/// <summary>
	/// Unity runs every Awake in the scene before any Start, so this second pass runs once all
	/// anchor registrations exist, including those made by objects whose Awake ran after this one.
	/// </summary>
	void Start() {
		ScreenDidResize();
	}
	
	/// <summary>
	/// Scales absolute values directly. On a relative axis the value is a screen fraction, so only
	/// its pixel clamp bounds are scaled. Values scaled by an earlier call are scaled by the change
	/// of factor alone.
	/// </summary>
	void ConvertPointsToPixels() {
		// Example: DPI 326 with applied factor 1 gives 326/163/1 = 2, and the applied factor
		// becomes 2. A later ManualUpdateDPI(163) gives 163/163/2 = 0.5, which returns the values
		// to points.
		float ptToPxScaleFactor = m_realDPI/m_defaultDPI/m_appliedScaleFactor;
		m_appliedScaleFactor = m_realDPI/m_defaultDPI;
		if(m_sizeIsRelative.x) {
			m_horizontalSizeBounds.min *= ptToPxScaleFactor;
			m_horizontalSizeBounds.max *= ptToPxScaleFactor;
			m_webHorizontalMin = 50f * m_appliedScaleFactor;
			m_webHorizontalMax = 70f * m_appliedScaleFactor;
		} else {
			m_size.x *= ptToPxScaleFactor;
		}
		
		if(m_sizeIsRelative.y) {
			m_verticalSizeBounds.min *= ptToPxScaleFactor;
			m_verticalSizeBounds.max *= ptToPxScaleFactor;
			m_webVerticalMin = 50f * m_appliedScaleFactor;
			m_webVerticalMax = 70f * m_appliedScaleFactor;
		} else {
			m_size.y *= ptToPxScaleFactor;
		}
		
		if(m_offsetIsRelative.x) {
			m_horizontalOffsetBounds.min *= ptToPxScaleFactor;
			m_horizontalOffsetBounds.max *= ptToPxScaleFactor;
		} else {
			m_offset.x *= ptToPxScaleFactor;
		}
		
		if(m_offsetIsRelative.y) {
			m_verticalOffsetBounds.min *= ptToPxScaleFactor;
			m_verticalOffsetBounds.max *= ptToPxScaleFactor;
		} else {
			m_offset.y *= ptToPxScaleFactor;
		}
	}
	
	void OnEnable() {
		// A ScreenResizeManager must be present in the scene whenever this component is enabled.
		FindObjectOfType<ScreenResizeManager>().RegisterObjectForResizeAlert(this);
	}
	
	void OnDisable() {
		// Here a missing manager is tolerated and nothing is unregistered.
		ScreenResizeManager manager = FindObjectOfType<ScreenResizeManager>();
		if(manager!=null) {
			manager.RemoveObjectForResizeAlert(this);
		}
	}
	
	void UpdateSize() {
		// Depth passed as z to ScreenToWorldPoint, so pixel coordinates convert to world units at
		// this object's own depth.
		float zdist = m_transform.position.z - m_screenCamera.transform.position.z;
		Vector3 screenBottomLeft = m_screenCamera.ScreenToWorldPoint(new Vector3(0,0,zdist));
		Vector3 targetSize = new Vector3(m_size.x, m_size.y, zdist);
		if(m_sizeIsRelative.x) {
			// Example: a size of 0.5 on a screen 1080 pixels wide gives 540 px, which is then
			// clamped to the horizontal bounds.
			targetSize.x *= Screen.width;
			
			targetSize.x = Mathf.Clamp(targetSize.x, m_horizontalSizeBounds.min, m_horizontalSizeBounds.max);
		}
		
		if(m_sizeIsRelative.y) {
			targetSize.y *= Screen.height;
			
			targetSize.y = Mathf.Clamp(targetSize.y, m_verticalSizeBounds.min, m_verticalSizeBounds.max);
		}
		
		if(m_sizeIsRelative.x && m_sizeIsRelative.y) {
			//proceed with aspect adjustments
			targetSize = VectorAdjustedForAspectRatio(targetSize);
		}
		
		
		// World extent is the world point of the pixel size minus the world point of screen pixel
		// (0,0). localScale therefore holds the object's world size, which the positioning code
		// relies on.
		targetSize = m_screenCamera.ScreenToWorldPoint(targetSize);
		Vector3 newScale = m_transform.localScale;
		newScale.x = targetSize.x-screenBottomLeft.x;
		newScale.y = targetSize.y-screenBottomLeft.y;
		m_transform.localScale = newScale;
	}
	
	/// <summary>
	/// Derives one axis from the other through m_aspectRatio and then clamps to that axis's bounds.
	/// If clamping was needed, the ratio no longer holds and an error is logged. NONE returns the
	/// vector unchanged, without any check.
	/// </summary>
	Vector3 VectorAdjustedForAspectRatio(Vector3 originalVector) {
		bool outOfBounds = false;
		switch(m_aspectRatioConstraint) {
			case AspectRatioConstraint.CONSTRAIN_HEIGHT_TO_WIDTH:
				// Example: width 540 with ratio 1.5 gives height 360.
				originalVector.y = originalVector.x/m_aspectRatio;
				if(originalVector.y>m_verticalSizeBounds.max || originalVector.y<m_verticalSizeBounds.min) {
					originalVector.y = Mathf.Clamp(originalVector.y, m_verticalSizeBounds.min, m_verticalSizeBounds.max);
					outOfBounds = true;
				}
			break;
			case AspectRatioConstraint.CONSTRAIN_WIDTH_TO_HEIGHT:
				originalVector.x = originalVector.y*m_aspectRatio;
				if(originalVector.x>m_horizontalSizeBounds.max || originalVector.x<m_horizontalSizeBounds.min) {
					originalVector.x = Mathf.Clamp(originalVector.x, m_horizontalSizeBounds.min, m_horizontalSizeBounds.max);
					outOfBounds = true;
				}
			break;
			case AspectRatioConstraint.USE_SMALLEST_SCREEN_EDGE:
				// In portrait the width drives the height; otherwise, including a square screen,
				// the height drives the width.
				if(Screen.width<Screen.height) {
					originalVector.y = originalVector.x/m_aspectRatio;
					if(originalVector.y>m_verticalSizeBounds.max || originalVector.y<m_verticalSizeBounds.min) {
						originalVector.y = Mathf.Clamp(originalVector.y, m_verticalSizeBounds.min, m_verticalSizeBounds.max);
						outOfBounds = true;
					}
				} else {
					originalVector.x = originalVector.y*m_aspectRatio;
					if(originalVector.x>m_horizontalSizeBounds.max || originalVector.x<m_horizontalSizeBounds.min) {
						originalVector.x = Mathf.Clamp(originalVector.x, m_horizontalSizeBounds.min, m_horizontalSizeBounds.max);
						outOfBounds = true;
					}
				}
			break;
			case AspectRatioConstraint.USE_LARGEST_SCREEN_EDGE:
				// In landscape the width drives the height; otherwise, including a square screen,
				// the height drives the width.
				if(Screen.width>Screen.height) {
					originalVector.y = originalVector.x/m_aspectRatio;
					if(originalVector.y>m_verticalSizeBounds.max || originalVector.y<m_verticalSizeBounds.min) {
						originalVector.y = Mathf.Clamp(originalVector.y, m_verticalSizeBounds.min, m_verticalSizeBounds.max);
						outOfBounds = true;
					}
				} else {
					originalVector.x = originalVector.y*m_aspectRatio;
					if(originalVector.x>m_horizontalSizeBounds.max || originalVector.x<m_horizontalSizeBounds.min) {
						originalVector.x = Mathf.Clamp(originalVector.x, m_horizontalSizeBounds.min, m_horizontalSizeBounds.max);
						outOfBounds = true;
					}
				}
			break;
			case AspectRatioConstraint.FIT_BOTH:
				//clamp height first, like "smallest edge", but...
				originalVector.y = originalVector.x/m_aspectRatio;
				// Example: screen 1000x800, size (0.9, 0.5), ratio 2. Width 900 gives height 450,
				// which exceeds 800*0.5 = 400, so the height becomes 400 and the width 800. The
				// cap uses the unclamped relative height.
				if(originalVector.y > (Screen.height * m_size.y)) {
					//clamp the height to the full designated height size first
					originalVector.y = Screen.height * m_size.y;
					//then force the width to comply with the aspect ratio
					originalVector.x = originalVector.y*m_aspectRatio;
				}
				
				//proceed with the rest of the rules to check for out-of-bounds
				if(originalVector.x>m_horizontalSizeBounds.max || originalVector.x<m_horizontalSizeBounds.min) {
					originalVector.x = Mathf.Clamp(originalVector.x, m_horizontalSizeBounds.min, m_horizontalSizeBounds.max);
					outOfBounds = true;
				}
				if(originalVector.y>m_verticalSizeBounds.max || originalVector.y<m_verticalSizeBounds.min) {
					originalVector.y = Mathf.Clamp(originalVector.y, m_verticalSizeBounds.min, m_verticalSizeBounds.max);
					outOfBounds = true;
				}
			break;
			default:
				return originalVector;
		}
		
		if(outOfBounds) {
			Debug.LogError("Unable to fulfill "+gameObject.name+" parameters.  Disregarding Aspect Ratio.");
		}
		
		return originalVector;
	}
	
	/// <summary>
	/// Converts the offset to a world-space displacement from the screen origin, in the same way
	/// UpdateSize converts the size; callers use only x or y.
	/// </summary>
	Vector3 CalculateOffset() {
		float zdist = m_transform.position.z - m_screenCamera.transform.position.z;
		Vector3 screenBottomLeft = m_screenCamera.ScreenToWorldPoint(new Vector3(0,0,zdist));
		Vector3 offsetValues = new Vector3(m_offset.x, m_offset.y, zdist);
		if(m_offsetIsRelative.x) {
			offsetValues.x *= Screen.width;
			
			offsetValues.x = Mathf.Clamp(offsetValues.x, m_horizontalOffsetBounds.min, m_horizontalOffsetBounds.max);
		}
		
		if(m_offsetIsRelative.y) {
			offsetValues.y *= Screen.height;
			
			offsetValues.y = Mathf.Clamp(offsetValues.y, m_verticalOffsetBounds.min, m_verticalOffsetBounds.max);
		}
		
		offsetValues = m_screenCamera.ScreenToWorldPoint(offsetValues);
		
		return offsetValues-screenBottomLeft;
	}
	
	/// <summary>
	/// The offset is in world units from CalculateOffset. Screen-edge styles put the object's near
	/// edge at that distance inside the edge, since the centre sits half of localScale further in.
	/// </summary>
	void UpdateHorizontalPosition(float offset) {
		Vector3 newPosition = m_transform.localPosition;
		
		float zdist = m_transform.position.z - m_screenCamera.transform.position.z;
		switch(m_horizontalAnchorStyle) {
			case HorizontalAnchorStyle.LEFT:
				Vector3 screenBottomLeft = m_screenCamera.ScreenToWorldPoint(new Vector3(0,0,zdist));
				newPosition.x = screenBottomLeft.x+offset+m_transform.localScale.x/2;
			break;
			case HorizontalAnchorStyle.RIGHT:
				Vector3 screenBottomRight = m_screenCamera.ScreenToWorldPoint(new Vector3(Screen.width,0,zdist));
				newPosition.x = screenBottomRight.x-offset-m_transform.localScale.x/2;
			break;
			case HorizontalAnchorStyle.CENTER:
				// The offset is written straight into localPosition, so it is measured from the
				// parent's origin, not from the screen centre.
				newPosition.x = offset;
			break;
			case HorizontalAnchorStyle.OBJECT_LEFT:
				// The anchor's left edge (its position minus half its localScale) is projected to
				// the screen and back at this element's depth, so the two objects may sit at
				// different depths. This element's right edge ends up offset to the left of that
				// edge.
				Vector3 objectLeftPosition = m_horizontalAnchorObject.transform.position;
				float leftXOffset = m_horizontalAnchorObject.transform.localScale.x/2;
				
				Vector2 boundsLeftScreen = m_screenCamera.WorldToScreenPoint(new Vector3(objectLeftPosition.x-leftXOffset, objectLeftPosition.y, objectLeftPosition.z));
				float boundsLeftWorld = m_screenCamera.ScreenToWorldPoint(new Vector3(boundsLeftScreen.x, 0, zdist)).x;
				newPosition.x = boundsLeftWorld-offset-m_transform.localScale.x/2;
			break;
			// Mirror of OBJECT_LEFT: this element's left edge sits offset to the right of the
			// anchor's right edge.
			case HorizontalAnchorStyle.OBJECT_RIGHT:
				Vector3 objectRightPosition = m_horizontalAnchorObject.transform.position;
				float rightXOffset = m_horizontalAnchorObject.transform.localScale.x/2;
				
				Vector2 boundsRightScreen = m_screenCamera.WorldToScreenPoint(new Vector3(objectRightPosition.x+rightXOffset, objectRightPosition.y, objectRightPosition.z));
				float boundsRightWorld = m_screenCamera.ScreenToWorldPoint(new Vector3(boundsRightScreen.x, 0, zdist)).x;
				newPosition.x = boundsRightWorld+offset+m_transform.localScale.x/2;
			break;
			case HorizontalAnchorStyle.OBJECT_CENTER:
				Vector2 centerScreen = m_screenCamera.WorldToScreenPoint(m_horizontalAnchorObject.transform.position);
				float centerWorld = m_screenCamera.ScreenToWorldPoint(new Vector3( centerScreen.x,0,zdist )).x;
				newPosition.x = centerWorld + offset;
			break;
		}
		
		m_transform.localPosition = newPosition;
		
		// Dependents run after localPosition is written, so they read the new position. Each
		// dependent then notifies its own dependents.
		foreach(AdaptableScreenSizeElement elem in m_horizontalDependencies) {
			elem.HorizontalReferenceUpdated();
		}
	}
	
	void UpdateVerticalPosition(float offset) {
		Vector3 newPosition = m_transform.localPosition;
		
		float zdist = m_transform.position.z - m_screenCamera.transform.position.z;
		switch(m_verticalAnchorStyle) {
			// TOP places the object's top edge offset below the screen top; BOTTOM places its
			// bottom edge offset above the screen bottom.
			case VerticalAnchorStyle.TOP:
				Vector3 screenTopLeft = m_screenCamera.ScreenToWorldPoint(new Vector3(0,Screen.height,zdist));
				newPosition.y = screenTopLeft.y-offset-m_transform.localScale.y/2;
			break;
			case VerticalAnchorStyle.BOTTOM:
				Vector3 screenBottomLeft = m_screenCamera.ScreenToWorldPoint(new Vector3(0,0,zdist));
				newPosition.y = screenBottomLeft.y+offset+m_transform.localScale.y/2;
			break;
			case VerticalAnchorStyle.CENTER:
				newPosition.y = offset;
			break;
			// This element's bottom edge sits offset above the anchor's top edge. OBJECT_BOTTOM
			// below mirrors this by placing the element beneath the anchor's bottom edge.
			case VerticalAnchorStyle.OBJECT_TOP:
				Vector3 objectTopPosition = m_verticalAnchorObject.transform.position;
				float topYOffset = m_verticalAnchorObject.transform.localScale.y/2;
				
				Vector2 boundsTopScreen = m_screenCamera.WorldToScreenPoint(new Vector3(objectTopPosition.x, objectTopPosition.y+topYOffset, objectTopPosition.z));
				float boundsTopWorld = m_screenCamera.ScreenToWorldPoint(new Vector3(0, boundsTopScreen.y, zdist)).y;
				newPosition.y = boundsTopWorld+offset+m_transform.localScale.y/2;
			break;
			case VerticalAnchorStyle.OBJECT_BOTTOM:
				Vector3 objectBottomPosition = m_verticalAnchorObject.transform.position;
				float bottomYOffset = m_verticalAnchorObject.transform.localScale.y/2;
				
				Vector2 boundsBottomScreen = m_screenCamera.WorldToScreenPoint(new Vector3(objectBottomPosition.x, objectBottomPosition.y-bottomYOffset, objectBottomPosition.z));
				float boundsBottomWorld = m_screenCamera.ScreenToWorldPoint(new Vector3(0, boundsBottomScreen.y, zdist)).y;
				newPosition.y = boundsBottomWorld-offset-m_transform.localScale.y/2;
			break;
			case VerticalAnchorStyle.OBJECT_CENTER:
				Vector2 centerScreen = m_screenCamera.WorldToScreenPoint(m_verticalAnchorObject.transform.position);
				float centerWorld = m_screenCamera.ScreenToWorldPoint(new Vector3( 0,centerScreen.y,zdist )).y;
				newPosition.y = centerWorld + offset;
			break;
		}
		
		m_transform.localPosition = newPosition;
		
		foreach(AdaptableScreenSizeElement elem in m_verticalDependencies) {
			elem.VerticalReferenceUpdate();
		}
	}
	
	/// <summary>
	/// True for the three OBJECT_ styles, which take their position from m_horizontalAnchorObject
	/// instead of the screen.
	/// </summary>
	bool RequiresHorizontalAnchor() {
		if(m_horizontalAnchorStyle == HorizontalAnchorStyle.OBJECT_LEFT ||
			m_horizontalAnchorStyle == HorizontalAnchorStyle.OBJECT_RIGHT ||
			m_horizontalAnchorStyle == HorizontalAnchorStyle.OBJECT_CENTER) {
			return true;
		}
		return false;
	}
	
	bool RequiresVerticalAnchor() {
		if(m_verticalAnchorStyle == VerticalAnchorStyle.OBJECT_TOP ||
			m_verticalAnchorStyle == VerticalAnchorStyle.OBJECT_BOTTOM ||
			m_verticalAnchorStyle == VerticalAnchorStyle.OBJECT_CENTER) {
			return true;
		}
		return false;
	}
}
