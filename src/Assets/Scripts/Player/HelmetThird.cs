/*
 * A helmet pickup named "ThirdHelmet" and the strongest of the three. OnPickUp passes 200 to MaxHP
 * once per instance, recomputes HP from MaxHP and HP, and then the base class deactivates the
 * object. OnDrop passes -200 to MaxHP and 350 to Gold before recomputing HP. Entering the player's
 * trigger sets the static slot flags to helm-only, which AddHelmItem requires.
 */
using UnityEngine;

public class HelmetThird : InventoryItemBase
{
    /// <summary>
    /// Set after the first pickup, so a repeated OnPickUp call leaves the stats alone.
    /// </summary>
    private  bool pickedUp = false;

    public override string Name
    {
        get { return "ThirdHelmet"; }
    }

    public override void OnPickUp()
    {
        if (!pickedUp)
        {
            GameManager.instance.playerStats.MaxHP = 200;
            GameManager.instance.playerStats.HP = GameManager.instance.playerStats.MaxHP - GameManager.instance.playerStats.HP;
            base.OnPickUp();
            pickedUp = true;
        }
    }

    public override void OnDrop()
    {
        GameManager.instance.playerStats.MaxHP = -200;
        GameManager.instance.playerStats.Gold = 350;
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
