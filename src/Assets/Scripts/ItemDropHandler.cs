/*
 * Handles a drop onto this UI element. It logs when the pointer is outside the element's rectangle
 * and reads the Item from the dragged object's ItemDragHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemDropHandler : MonoBehaviour, IDropHandler
{
    public Inventory _Inventory;

    void IDropHandler.OnDrop(PointerEventData eventData)
    {
        if(!RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, Input.mousePosition))
        {
            Debug.Log("Drop Item");
        }

        var item = eventData.pointerDrag.gameObject.GetComponent<ItemDragHandler>().Item;
    }
}
