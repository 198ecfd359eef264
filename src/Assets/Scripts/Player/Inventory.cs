using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class Inventory : MonoBehaviour
{
    private const int Slots = 1;

    public readonly List<IInventoryItem> mItems = new List<IInventoryItem>();
    public readonly List<IInventoryItem> nItems = new List<IInventoryItem>();
    public readonly List<IInventoryItem> kItems = new List<IInventoryItem>();
    private bool canSellH = false;
    private bool canSellA = false;
    private bool canSellB = false;
    public event EventHandler<InventoryEventArgs> ItemAdded;
    public event EventHandler<InventoryEventArgs> ItemAdded1;
    public event EventHandler<InventoryEventArgs> ItemAdded2;
    public event EventHandler<InventoryEventArgs> ItemRemoved;
    public event EventHandler<InventoryEventArgs> ItemRemoved1;
    public event EventHandler<InventoryEventArgs> ItemRemoved2;
    public void AddHelmItem(IInventoryItem item)
    {
        if (mItems.Count < Slots && HelmHolder.IsHelmSlot && !ArmorHolder.IsArmorSlot && !BootsHolder.IsBootsSlot)
        {
            var mb = item as MonoBehaviour;
            Collider collider = mb.GetComponent<Collider>();
            if (collider.enabled)
            {
                collider.enabled = false;
                mItems.Add(item);
                item.OnPickUp();
            }
            

            if (ItemAdded != null)
                ItemAdded(this, new InventoryEventArgs(item));
        }
    }
    public void AddArmorItem(IInventoryItem item)
    {
        if (nItems.Count < Slots && !HelmHolder.IsHelmSlot && !BootsHolder.IsBootsSlot && ArmorHolder.IsArmorSlot)
        {
            var mb = item as MonoBehaviour;
            Collider collider = mb.GetComponent<Collider>();
            if (collider.enabled)
            {
                collider.enabled = false;
                nItems.Add(item);
                item.OnPickUp();
            }
            if (ItemAdded1 != null)
                ItemAdded1(this, new InventoryEventArgs(item));
        }
    }
    public void AddBootsItem(IInventoryItem item)
    {
        if (kItems.Count < Slots && !HelmHolder.IsHelmSlot && !ArmorHolder.IsArmorSlot && BootsHolder.IsBootsSlot)
        {
            var mb = item as MonoBehaviour;
            Collider collider = mb.GetComponent<Collider>();
            if (collider.enabled)
            {
                collider.enabled = false;
                kItems.Add(item);
                item.OnPickUp();
            }
            if (ItemAdded2 != null)
                ItemAdded2(this, new InventoryEventArgs(item));
        }
    }

    public void RemoveItem(IInventoryItem item)
    {
        if (mItems.Contains(item))
        {
            mItems.Remove(item);
            item.OnDrop();
            if (ItemRemoved != null)
                ItemRemoved(this, new InventoryEventArgs(item));
        }
    }
    public void RemoveItem1(IInventoryItem item)
    {
        if (nItems.Contains(item))
        {
            nItems.Remove(item);
            item.OnDrop();
            if (ItemRemoved1 != null)
                ItemRemoved1(this, new InventoryEventArgs(item));
        }
    }
    public void RemoveItem2(IInventoryItem item)
    {
        if (kItems.Contains(item))
        {
            kItems.Remove(item);
            item.OnDrop();
            if (ItemRemoved2 != null)
                ItemRemoved2(this, new InventoryEventArgs(item));
        }
    }
}

public class InventoryEventArgs : EventArgs
{
    public InventoryEventArgs(IInventoryItem item)
    {
        Item = item;
    }

    public IInventoryItem Item;
}
