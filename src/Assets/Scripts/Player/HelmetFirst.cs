/*
 * A helmet pickup named "FirstHelmet". OnPickUp runs once per instance, because the pickedUp guard
 * stops a second call. It passes 50 to MaxHP, recomputes HP from MaxHP and HP, then lets the base
 * class hide the object. OnDrop passes -50 to MaxHP and 100 to Gold, then recomputes HP the same
 * way. Touching the player sets the static slot flags to helm-only, which Inventory.AddHelmItem
 * requires.
 */
using UnityEngine;

public class HelmetFirst : InventoryItemBase
{
    private  bool pickedUp = false;
    public override string Name
    {
        get { return "FirstHelmet"; }
    }

    public override void OnPickUp()
    {
        if (!pickedUp)
        {
            GameManager.instance.playerStats.MaxHP = 50;
            // The stat values must be set before base.OnPickUp deactivates this GameObject.
            GameManager.instance.playerStats.HP = GameManager.instance.playerStats.MaxHP - GameManager.instance.playerStats.HP;
            base.OnPickUp();
            pickedUp = true;
        }
    }

    public override void OnDrop()
    {
        GameManager.instance.playerStats.MaxHP = -50;
        GameManager.instance.playerStats.Gold = 100;
        GameManager.instance.playerStats.HP = GameManager.instance.playerStats.MaxHP - GameManager.instance.playerStats.HP;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            HelmHolder.IsHelmSlot = true;
            ArmorHolder.IsArmorSlot = false;
            BootsHolder.IsBootsSlot = false;
        }
    }
}
