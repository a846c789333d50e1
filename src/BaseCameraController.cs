using System;
using System.Linq;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// IT_Gestureを使用している。

public class BaseCameraController : MonoBehaviour
{
	public float rotXSpeedModifier = 0.01f;
	public float rotYSpeedModifier = 0.01f;
	public float zoomSpeedModifier = 1.0f;
	public float minRotX = -30;
	public float maxRotX = 20;
	public float minZoom = 1;
	public float maxZoom = 20;
	public float panSpeedModifier = 1f;

	private float dist;
	private float orbitSpeedX;
	private float orbitSpeedY;
	private float zoomSpeed;
	private bool isTouchStartedOnUi = false;
	private static bool isSwipeOnUi = false;
	/// <summary>
	/// Hits on these UI containers still count as touching the scene, so drags starting over them
	/// still orbit the camera.
	/// </summary>
	public static readonly List<string> ignoreTouchUIs = new List<string>
	{
		"TopContainer",
		"BottomContainer",
		"SubMenuItems",
	};

	// Use this for initialization
	void Start ()
	{
		// Local z is negative, e.g. -10 is 10 units behind the pivot; zoom clamps it between
		// -maxZoom and -minZoom.
		dist = transform.localPosition.z;
	}

	// Register all events
	void OnEnable()
	{
		IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onPinchE += OnPinch;
		IT_Gesture.onTouchDownE += OnTouchDown;
		IT_Gesture.onMouse1DownE += OnMouseDown;
		IT_Gesture.onTouchUpE += OnTouchUp;
		IT_Gesture.onMouse1UpE += OnMouseUp;
		IT_Gesture.onSwipeStartE += OnSwipeStart;
		IT_Gesture.onSwipeEndE += OnSwipeEnd;

		orbitSpeedX = 0F;
		orbitSpeedY = 0F;
		zoomSpeed = 0F;
	}
	
	// Remove event registrations
	void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onPinchE -= OnPinch;
		IT_Gesture.onTouchDownE -= OnTouchDown;
		IT_Gesture.onMouse1DownE -= OnMouseDown;
		IT_Gesture.onTouchUpE -= OnTouchUp;
		IT_Gesture.onMouse1UpE -= OnMouseUp;
		IT_Gesture.onSwipeStartE -= OnSwipeStart;
		IT_Gesture.onSwipeEndE -= OnSwipeEnd;
	}

	// Update is called once per frame
	void Update ()
	{
		float rotX, rotY;
		Quaternion q1, q2;

		// The camera orbits by rotating its parent; this object only moves along its local z.
		rotX = transform.parent.rotation.eulerAngles.x;
		rotY = transform.parent.rotation.eulerAngles.y;

		// eulerAngles gives 0..360, so 350 becomes -10 to allow clamping between minRotX and
		// maxRotX.
		if(rotX > 180)
			rotX -= 360;

		// Yaw is applied before pitch so the pitch axis follows the current heading and the
		// horizon stays level.
		q1 = Quaternion.Euler(0, rotY + orbitSpeedY, 0);
		q2 = Quaternion.Euler(Mathf.Clamp(rotX + orbitSpeedX, minRotX, maxRotX), 0, 0);

		transform.parent.rotation = q1 * q2;

		dist += -Time.deltaTime * zoomSpeed * 0.01f;
		dist = Mathf.Clamp(dist, -maxZoom, -minZoom);
		transform.localPosition = new Vector3(0, 0, dist);

		// Per-frame damping makes orbit and zoom glide to a stop; pitch settles fastest. A frame
		// longer than 1/12 s would flip the sign of orbitSpeedX.
		orbitSpeedX *= 1-Time.deltaTime * 12;
		orbitSpeedY *= 1-Time.deltaTime * 3;
		zoomSpeed *= 1-Time.deltaTime * 4;

		// zoom with ScrollWheel
		zoomSpeed += Input.GetAxis("Mouse ScrollWheel") * 500 * zoomSpeedModifier;

	}

	// Callback function - We Dragged either with Mouse1 or with only one finger
	private void OnDragging( DragInfo dragInfo )
	{	
		// avoid doing rotations if we started the gesture on UI objects
		if(isTouchStartedOnUi) 
			return;

		// Dividing by the DPI factor keeps rotation speed the same across screen densities.
		dragInfo.delta /= IT_Gesture.GetDPIFactor();

		orbitSpeedX = dragInfo.delta.y * rotXSpeedModifier;
		orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier;
	}
	
	
	
	//Callback function - We did a Pinch Gesture
	private void OnPinch( PinchInfo pinfo )
	{
		// avoid doing zoom if we started the gesture on UI objects
		if(isTouchStartedOnUi) 
			return;

		// Pinch accumulates into zoomSpeed, and Update turns it into distance with damping.
		zoomSpeed -= pinfo.magnitude * zoomSpeedModifier / IT_Gesture.GetDPIFactor();
	}
	
	//Callback function - We touched down on the screen
	private void OnTouchDown( Touch touch )
	{
		isTouchStartedOnUi = IsTouchOnUi(touch.position);
	}
	
	//Callback function - We pressed mouse1 button
	private void OnMouseDown( Vector2 pos )
	{
		isTouchStartedOnUi = IsTouchOnUi(pos);
	}

	//Callback function - We take out our fingers from the screen
	private void OnTouchUp( Touch touch )
	{
		isTouchStartedOnUi = false;
	}
	
	//Callback function - We released the mouse1 button
	private void OnMouseUp( Vector2 pos )
	{
		isTouchStartedOnUi = false;
	}

	// UIに触れたか判定
	public static bool IsTouchOnUi(Vector2 pos)
	{
		//Does our touch position intersect any UI elements
		if( IT_Utility.IsCursorOnUI(pos) )
		{
			// Let's get the UI element names then
			GameObject obj = IT_Utility.GetHoveredUIElement(pos);
			// GetHoveredUIElement is assumed non-null when IsCursorOnUI is true.
			if(!ignoreTouchUIs.Contains(obj.name))
			{
				//finally the yes, we touched the UI elements
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}

	//Callback function - We started the swipe gesture
	private void OnSwipeStart( SwipeInfo info )
	{
		// Static, so it reflects the last swipe from any instance; despite its name it is set for
		// every swipe, not only those on UI.
		isSwipeOnUi = true;
	}

	//Callback function - We ended the swipe gesture
	private void OnSwipeEnd( SwipeInfo info )
	{
		isSwipeOnUi = false;
	}

	// スワイプしているかどうか
	public static bool IsSwipeOnUi()
	{
		return isSwipeOnUi;
	}
}
