/*
 * Inventory armor item: the first pickup assigns 10 to the player's Defense and then runs the base
 * pickup, and a drop assigns -10 to Defense and 200 to Gold.
 */
using UnityEngine;

public class ArmorSecond : InventoryItemBase
{
    /// <summary>
    /// Only this class sets this field, so the stat change and base pickup run just on the first
    /// OnPickUp of this instance.
    /// </summary>
    bool pickedUp;
    public override string Name
    {
        get { return "SecondArmor"; }
    }
    public override void OnPickUp()
    {
        if (!pickedUp)
        {
            GameManager.instance.playerStats.Defense = 10;
            base.OnPickUp();
            pickedUp = true;
        }
    }
    public override void OnDrop()
    {
        GameManager.instance.playerStats.Defense = -10;
        GameManager.instance.playerStats.Gold = 200;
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
