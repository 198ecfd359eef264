/*
 * Inventory armor item: the first pickup assigns 20 to the player's Defense and then runs the base
 * pickup, and a drop assigns -20 to Defense and 350 to Gold.
 */
using UnityEngine;

public class ArmorThird : InventoryItemBase
{
    /// <summary>
    /// Only this class sets this field, so the stat change and base pickup run just on the first
    /// OnPickUp of this instance.
    /// </summary>
    bool pickedUp;
    public override string Name
    {
        get { return "ThirdArmor"; }
    }
    public override void OnPickUp()
    {
        if (!pickedUp)
        {
            GameManager.instance.playerStats.Defense = 20;
            base.OnPickUp();
            pickedUp = true;
        }
    }
    public override void OnDrop()
    {
        GameManager.instance.playerStats.Defense = -20;
        GameManager.instance.playerStats.Gold = 350;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Player contact leaves only the armor slot flag true.
        if (other.tag == "Player")
        {
            HelmHolder.IsHelmSlot = false;
            ArmorHolder.IsArmorSlot = true;
            BootsHolder.IsBootsSlot = false;
        }
    }
}
