/*
 * Makes a HUD slot image draggable. The image follows the mouse while dragged and returns to its
 * parent's local origin on release. HUD sets and clears Item so removal can find the slot that
 * holds an item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemDragHandler : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public IInventoryItem Item { get; set; }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Screen-space mouse position is used directly as the world position, which suits a
        // screen-space UI canvas.
        transform.position = Input.mousePosition;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        transform.localPosition = Vector3.zero;
    }
}
