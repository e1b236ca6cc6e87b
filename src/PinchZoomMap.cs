/*
 * Zooms the map camera from two-finger pinches or the mouse scroll wheel, once per frame in
 * Update. Orthographic cameras change orthographicSize and perspective cameras change fieldOfView.
 * Each camera type has its own speeds and limits. Scroll zoom applies only while the pointer is
 * over this object, which is tracked by the pointer enter and exit callbacks. Pinch zoom ignores
 * that flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PinchZoomMap : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
	/// <summary>
	/// Touch speeds scale the change in finger distance, measured in pixels. Scroll speeds are a
	/// fixed step per frame, whatever the wheel's magnitude.
	/// </summary>
	public float perspectiveZoomSpeed_touch = 0.5f;
	public float perspectiveZoomSpeed_scrollwheel = 5.0f;
	public float minPerspectiveFOV = 10f;
	public float maxPerspectiveFOV = 66f;
	
	public float orthoZoomSpeed_touch = 0.01f;
	public float orthoZoomSpeed_scrollwheel = 0.1f;
	public float minOrthoSize = 1f;
	public float maxOrthoSize = 4.279998f;

	public Camera m_mapCamera;
	/// <summary>
	/// Set by EventSystem pointer enter and exit events; it gates only scroll-wheel zoom.
	/// </summary>
	private bool m_bMouseOver;

	void Start()
	{
		if ( m_mapCamera == null )
		{
			Debug.LogError( "No Camera attached to PinchZoomMap!" );
			// Disabling the component stops Update from running when no camera is assigned.
			this.enabled = false;
		}
	}
	
	public void OnPointerEnter( PointerEventData eventData )
	{
		m_bMouseOver = true;
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		m_bMouseOver = false;
	}

	void Update ()
	{
		if ( m_mapCamera == null )
		{
			return;
		}

		// If there are two touches on the device...
		if ( Input.touchCount == 2 )
		{
			if ( !IsInputCollisionOnMap() )
			{
				return;
			}

			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			
			if ( m_mapCamera.orthographic )
			{
				// If the camera is orthographic...
				// ... change the orthographic size based on the change in distance between the touches.
				m_mapCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed_touch;
				
				// Keep the orthographic size between the minimum and maximum.
				m_mapCamera.orthographicSize = Mathf.Max(m_mapCamera.orthographicSize, minOrthoSize);
				// The Max followed by Min acts as a clamp into [minOrthoSize, maxOrthoSize].
				m_mapCamera.orthographicSize = Mathf.Min(m_mapCamera.orthographicSize, maxOrthoSize);
			}
			else
			{
				// Otherwise change the field of view based on the change in distance between the touches.
				m_mapCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed_touch;
			
				// Clamp the field of view between the minimum and maximum.
				m_mapCamera.fieldOfView = Mathf.Clamp(m_mapCamera.fieldOfView, minPerspectiveFOV, maxPerspectiveFOV );
			}
		}
		else if ( Input.GetAxis( "Mouse ScrollWheel" ) < 0 )
		{
			if ( !IsInputCollisionOnMap() || !m_bMouseOver )
			{
				return;
			}

			if ( m_mapCamera.orthographic )
			{
				m_mapCamera.orthographicSize += orthoZoomSpeed_scrollwheel;
				m_mapCamera.orthographicSize = Mathf.Max(m_mapCamera.orthographicSize, minOrthoSize);
				m_mapCamera.orthographicSize = Mathf.Min(m_mapCamera.orthographicSize, maxOrthoSize);
			}
			else
			{
				m_mapCamera.fieldOfView += perspectiveZoomSpeed_scrollwheel;
				m_mapCamera.fieldOfView = Mathf.Clamp(m_mapCamera.fieldOfView, minPerspectiveFOV, maxPerspectiveFOV );
			}
		}
		else if ( Input.GetAxis( "Mouse ScrollWheel" ) > 0 )
		{
			if ( !IsInputCollisionOnMap() || !m_bMouseOver )
			{
				return;
			}

			if ( m_mapCamera.orthographic )
			{
				m_mapCamera.orthographicSize -= orthoZoomSpeed_scrollwheel;
				m_mapCamera.orthographicSize = Mathf.Max(m_mapCamera.orthographicSize, minOrthoSize);
				m_mapCamera.orthographicSize = Mathf.Min(m_mapCamera.orthographicSize, maxOrthoSize);
			}
			else
			{
				m_mapCamera.fieldOfView -= perspectiveZoomSpeed_scrollwheel;
				m_mapCamera.fieldOfView = Mathf.Clamp(m_mapCamera.fieldOfView, minPerspectiveFOV, maxPerspectiveFOV );
			}
		}
	}

	/// <summary>
	/// Returns true whenever a camera is assigned, so it does not block zoom in any other case.
	/// </summary>
	private bool IsInputCollisionOnMap()
	{
		if ( m_mapCamera == null )
		{
			return false;
		}
		
		return true;
	}
}
