/*
 * An inventory item: a name, a sprite, and hooks for pickup and drop.
 */
using UnityEngine;

public interface IInventoryItem
{
    string Name { get; }
    Sprite Image { get; }
    void OnPickUp();
    void OnDrop();
}
