/*
 * Keeps three equipment lists (helm, armor, boots), each capped at Slots items, and raises add and
 * remove events that HUD listens to. An Add call succeeds only when that list has room and the
 * static holder flags select exactly its slot. The item pickups' trigger handlers set those flags.
 * Adding disables the item's collider before calling OnPickUp. Removing calls OnDrop and then
 * raises the matching removed event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// With a value of 1, each list holds at most one item, so a second helmet is refused while one
    /// is equipped.
    /// </summary>
    private const int Slots = 1;

    public readonly List<IInventoryItem> helmItems = new List<IInventoryItem>();
    public readonly List<IInventoryItem> armorItems = new List<IInventoryItem>();
    public readonly List<IInventoryItem> bootsItems = new List<IInventoryItem>();
    private bool canSellH = false;
    private bool canSellA = false;
    private bool canSellB = false;
    public event EventHandler<InventoryEventArgs> HelmItemAdded;
    public event EventHandler<InventoryEventArgs> ArmorItemAdded;
    public event EventHandler<InventoryEventArgs> BootsItemAdded;
    public event EventHandler<InventoryEventArgs> HelmItemRemoved;
    public event EventHandler<InventoryEventArgs> ArmorItemRemoved;
    public event EventHandler<InventoryEventArgs> BootsItemRemoved;
    public void AddHelmItem(IInventoryItem item)
    {
        // Requires the helm flag set and both other flags cleared. For example, after a helmet's
        // trigger sets helm = true, armor = false, boots = false, only this method passes its
        // check.
        if (helmItems.Count < Slots && HelmHolder.IsHelmSlot && !ArmorHolder.IsArmorSlot && !BootsHolder.IsBootsSlot)
        {
            // The item must be a MonoBehaviour with a Collider. Otherwise mb or collider is null
            // and the next lines throw.
            var mb = item as MonoBehaviour;
            Collider collider = mb.GetComponent<Collider>();
            // An enabled collider marks an item not yet taken. Disabling it first means a repeated
            // call for the same item skips the Add and the OnPickUp.
            if (collider.enabled)
            {
                collider.enabled = false;
                helmItems.Add(item);
                // OnPickUp comes after the list add. In the base class it deactivates the
                // GameObject, so the collider state must be set before then.
                item.OnPickUp();
            }
            

            // Raised whenever the slot checks pass, including when the collider was already
            // disabled and nothing new was stored.
            if (HelmItemAdded != null)
                HelmItemAdded(this, new InventoryEventArgs(item));
        }
    }
    public void AddArmorItem(IInventoryItem item)
    {
        if (armorItems.Count < Slots && !HelmHolder.IsHelmSlot && !BootsHolder.IsBootsSlot && ArmorHolder.IsArmorSlot)
        {
            var mb = item as MonoBehaviour;
            Collider collider = mb.GetComponent<Collider>();
            if (collider.enabled)
            {
                collider.enabled = false;
                armorItems.Add(item);
                item.OnPickUp();
            }
            if (ArmorItemAdded != null)
                ArmorItemAdded(this, new InventoryEventArgs(item));
        }
    }
    public void AddBootsItem(IInventoryItem item)
    {
        if (bootsItems.Count < Slots && !HelmHolder.IsHelmSlot && !ArmorHolder.IsArmorSlot && BootsHolder.IsBootsSlot)
        {
            var mb = item as MonoBehaviour;
            Collider collider = mb.GetComponent<Collider>();
            if (collider.enabled)
            {
                collider.enabled = false;
                bootsItems.Add(item);
                item.OnPickUp();
            }
            if (BootsItemAdded != null)
                BootsItemAdded(this, new InventoryEventArgs(item));
        }
    }

    public void RemoveHelmItem(IInventoryItem item)
    {
        // Items not in the list are ignored, so no OnDrop runs and no event is raised for them.
        if (helmItems.Contains(item))
        {
            helmItems.Remove(item);
            // OnDrop runs before the event, so stat changes happen before HUD clears the slot
            // image.
            item.OnDrop();
            if (HelmItemRemoved != null)
                HelmItemRemoved(this, new InventoryEventArgs(item));
        }
    }
    public void RemoveArmorItem(IInventoryItem item)
    {
        if (armorItems.Contains(item))
        {
            armorItems.Remove(item);
            item.OnDrop();
            if (ArmorItemRemoved != null)
                ArmorItemRemoved(this, new InventoryEventArgs(item));
        }
    }
    public void RemoveBootsItem(IInventoryItem item)
    {
        if (bootsItems.Contains(item))
        {
            bootsItems.Remove(item);
            item.OnDrop();
            if (BootsItemRemoved != null)
                BootsItemRemoved(this, new InventoryEventArgs(item));
        }
    }
}

/// <summary>
/// Carries the added or removed item to event handlers such as HUD, which match it against slot
/// drag handlers.
/// </summary>
public class InventoryEventArgs : EventArgs
{
    public InventoryEventArgs(IInventoryItem item)
    {
        Item = item;
    }

    public IInventoryItem Item;
}
