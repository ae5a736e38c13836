/*
 * Shifts the object by pressedOffset while a pointer holds it down, and shifts it back on release;
 * the default moves it 3 units down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonMovement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Vector2 pressedOffset = new Vector2(0, -3);
	
	public void OnPointerDown(PointerEventData eventData)
	{
		transform.position += (Vector3) pressedOffset;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		transform.position -= (Vector3) pressedOffset;
	}
}
