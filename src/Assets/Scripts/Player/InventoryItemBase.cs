/*
 * The default inventory item. It exposes the serialized sprite as Image, deactivates its
 * GameObject when picked up, and does nothing when dropped. Subclasses override Name and the two
 * hooks.
 */
using UnityEngine;

public class InventoryItemBase : MonoBehaviour, IInventoryItem
{
    public virtual string Name
    {
        get { return "_base item_"; }
    }

    public Sprite _Image;
    public Sprite Image
    {
        get { return _Image; }
    }

    public virtual void OnPickUp()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void OnDrop()
    { 

    }
}
