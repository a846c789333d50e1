/*
 * Raises onLongPress every repeatInterval seconds of real time while a pointer is held down, as
 * long as the Selectable on the same object is interactable. Releasing the pointer, leaving the
 * object or disabling the component stops the repeats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class LongPressEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	private bool pressed = false;
	private float nextActTime = 0f;

	[System.Serializable]
	public class OnLongPressEvent : UnityEvent
	{

	}

	[SerializeField]
	[FormerlySerializedAs("OnLongPress")]
	protected OnLongPressEvent onLongPress = new OnLongPressEvent();

	public OnLongPressEvent OnLongPress
	{
		get { return onLongPress; }
		set { onLongPress = value; }
	}

	[SerializeField]
	private float repeatInterval = 0.1f;
	
	void Update()
	{
		// ロック状態であれば何も処理しない
		bool interactable = this.GetComponent<Selectable>().interactable;
		if (interactable)
		{
			// nextActTime is kept after release, so a new press fires on its first frame unless
			// the previous fire was less than repeatInterval ago.
			if (pressed && nextActTime < Time.realtimeSinceStartup)
			{
				Invoke(); // Invoke the Unity event.
			}
		}
	}

	void Invoke()
	{
		onLongPress.Invoke();
		// Using realtimeSinceStartup keeps the repeat rate independent of Time.timeScale.
		nextActTime = Time.realtimeSinceStartup + repeatInterval;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		pressed = true;
	}

	private void resetPressed()
	{
		pressed = false;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		resetPressed();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		resetPressed();
	}

	void OnDisable()
	{
		resetPressed();
	}
}
