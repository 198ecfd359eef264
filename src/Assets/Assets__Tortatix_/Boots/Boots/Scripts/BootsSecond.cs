/*
 * Inventory boots item: the first pickup assigns 200 to SkillDamageMultiplier and then runs the
 * base pickup, and a drop assigns 100 to the multiplier and 200 to Gold.
 */
using UnityEngine;

public class BootsSecond : InventoryItemBase
{
    /// <summary>
    /// Only this class sets this field, so the stat change and base pickup run just on the first
    /// OnPickUp of this instance.
    /// </summary>
    bool pickedUp;
    public override string Name
    {
        get { return "SecondBoots"; }
    }
    public override void OnPickUp()
    {
        if (!pickedUp)
        {
            GameManager.instance.playerStats.SkillDamageMultiplier = 200;
            base.OnPickUp();
            pickedUp = true;
        }
    }
    public override void OnDrop()
    {
        GameManager.instance.playerStats.SkillDamageMultiplier = 100;
        GameManager.instance.playerStats.Gold = 200;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Player contact leaves only the boots slot flag true.
        if (other.tag == "Player")
        {
            HelmHolder.IsHelmSlot = false;
            ArmorHolder.IsArmorSlot = false;
            BootsHolder.IsBootsSlot = true;
        }
    }
}
