/*
 * Keeps a UI element under the pointer while dragged, preserving where it was grabbed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class DragUI : MonoBehaviour, IDragHandler,IPointerDownHandler
{
    private Vector2 offsetPos;

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position - offsetPos;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Remembers the grab offset so the element does not jump.
        offsetPos = eventData.position - (Vector2)transform.position;
    }
}
