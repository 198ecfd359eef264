// Issue 10: the shop, the nine pieces of equipment and the inventory, played in GameScene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Issue10Tests : GameTest
{
    /// <summary>
    /// The three inventory panels, indexed by item kind: 0 helmet, 1 armor, 2 boots. The same index
    /// picks the list in Slot and the sprite order in the buying test.
    /// </summary>
    static readonly string[] Panels = { "PlayerInv", "PlayerInv(1)", "PlayerInv(2)" };

    public Issue10Tests() : base("GameScene") { }

    static Inventory Inv => Get<Inventory>("Inventory");
    /// <summary>
    /// The inventory counts as open only when all three panels are active. InventoryClosed needs
    /// none of them active, so a half-open state fails both checks.
    /// </summary>
    static bool InventoryOpen => Panels.All(Active);
    static bool InventoryClosed => !Panels.Any(Active);
    static Image ItemImage(int kind) => Get<Image>(Panels[kind] + "/Slot/ItemButton/ItemImage");
    static bool ExampleShown(int kind) => Active(Panels[kind] + "/Slot/ExampleImage");
    /// <summary>
    /// Maps an item kind to its inventory list. Any kind other than 0 or 1 falls through to the
    /// boots list.
    /// </summary>
    static List<IInventoryItem> Slot(int kind) => kind == 0 ? Inv.helmItems : kind == 1 ? Inv.armorItems : Inv.bootsItems;

    /// <summary>Walks from the start into the shop with that much gold and opens its window.</summary>
    static void EnterShop(int gold) => Do("run 0.5", "set Player PlayerStats._gold " + gold, "click -235 130", "run 6", "key F");

    [Fact]
    public void ShopGreetsAndHealsOpensWithFAndClosesByEscapeButtonOrWalkingOut()
    {
        // F is pressed before the player reaches the shop, so no window may open. HP is still
        // filling up at this point, which leaves room to see the shop's heal.
        Do("run 0.5", "key F");
        Assert.False(Active("ShopWindow"));
        Assert.True(Stats.HP < Stats.MaxHP);

        // Walks the player into the shop; 6 s is enough time for the walk to finish.
        Do("click -235 130", "run 6");
        Assert.True(Printed("Sound: Customer") || Printed("Sound: ShopEntry"));
        // Full (PlayerStats' start-up fill of HP may still add its one point after the heal).
        Assert.True(Stats.HP >= Stats.MaxHP);
        Assert.True(Active("OpenPrompt"));

        // Opening the shop pauses audio and sets skillSelected, which keeps skills from being cast
        // while the window is up.
        Do("key F");
        Assert.True(Active("ShopWindow") && AudioListener.pause && Player.skillSelected);
        Assert.True(Printed("Sound: ShopAmbient"));
        Do("key Escape");
        Assert.False(Active("ShopWindow") || Player.skillSelected);
        // The window is opened again with F and this time closed with its own button. After that,
        // pause, skill selection and the shop ambience must all be cleared.
        Do("key Escape", "key F", "press CloseShop");
        Assert.False(Active("ShopWindow") || AudioListener.pause || Player.skillSelected);
        Assert.False(Go("SoundManager").GetComponent<SoundManager>().IsPlaying("ShopAmbient"));

        // Walking back out of the shop must play the exit sound and hide both the prompt and the
        // window.
        Do("click -250 150", "run 2");
        Assert.True(Printed("Sound: ShopExit"));
        Assert.False(Active("OpenPrompt") || Active("ShopWindow"));
        NoScriptErrors();
    }

    [Fact]
    public void BuyingTakesThePriceAndEquipsTheItemButNotWithTooLittleGoldOrAFullSlot()
    {
        // 699 gold is one short of the third helmet's price of 700. The purchase must fail with
        // NoMoney, leave the gold unchanged, and keep the empty-slot example image.
        EnterShop(699);
        Do("press BuyHelmet2", "run 0.6");
        Assert.Equal(1, Count("Sound: NoMoney"));
        Assert.Equal(699, Stats.Gold);
        Assert.Empty(Inv.helmItems);
        Assert.True(ExampleShown(0));

        // 1300 is exactly 700 + 400 + 200, the prices of the third helmet, second armor and first
        // boots, so the gold ends at 0.
        Do("set Player PlayerStats._gold 1300", "press BuyHelmet2", "run 0.1", "press BuyArmor1", "run 0.1", "press BuyBoots", "run 0.1");
        Assert.Equal(0, Stats.Gold);
        Assert.True(Printed("Sound: BuySound") || Printed("Sound: BuyNPC"));
        Assert.IsType<HelmetThird>(Assert.Single(Inv.helmItems));
        Assert.IsType<ArmorSecond>(Assert.Single(Inv.armorItems));
        Assert.IsType<BootsFirst>(Assert.Single(Inv.bootsItems));
        // MaxHP is the base 240 plus the third helmet's 200, which gives 440. HP is raised to
        // match.
        Assert.Equal((440, 440), (Stats.MaxHP, Stats.HP));
        string[] sprites = { "HelmetThirdSprite", "ArmorSecondSprite", "BootsFirstSprite" };
        for (int kind = 0; kind < 3; kind++)
        {
            Assert.True(ItemImage(kind).enabled);
            Assert.Equal(sprites[kind], ItemImage(kind).sprite.name);
            Assert.False(ExampleShown(kind));
        }

        // 200 gold would pay for the first helmet, but the helmet slot is already full. The
        // refusal still plays NoMoney, so its count rises to 2 and the gold stays at 200.
        Do("set Player PlayerStats._gold 200", "press BuyHelmet", "run 0.1");
        Assert.Equal(2, Count("Sound: NoMoney"));
        Assert.Equal(200, Stats.Gold);
        Assert.IsType<HelmetThird>(Assert.Single(Inv.helmItems));
        NoScriptErrors();
    }

    [Fact]
    public void SellingEachItemGivesHalfItsPriceAndTakesBackTheBonusItGave()
    {
        // Button i buys kind i / 3 at tier i % 3. For example, i = 4 (BuyArmor1) is armor at tier
        // 1: price 400, refund 200, +10 defense.
        string[] buttons = { "BuyHelmet", "BuyHelmet1", "BuyHelmet2", "BuyArmor", "BuyArmor1", "BuyArmor2", "BuyBoots", "BuyBoots1", "BuyBoots2" };
        int[] prices = { 200, 400, 700 }, refunds = { 100, 200, 350 };
        // maxHp and defense are added to the stats taken before buying. The multiplier is compared
        // as the value itself, so boots set it and the other items leave it at 1.
        var bonus = new (int maxHp, float defense, float multiplier)[]
        {
            (50, 0, 1), (100, 0, 1), (200, 0, 1), (0, 5, 1), (0, 10, 1), (0, 20, 1), (0, 0, 1.5f), (0, 0, 2), (0, 0, 3),
        };
        EnterShop(1000);
        // The inventory is opened so that its item buttons can take the selling press.
        Do("key I");
        var before = (Stats.MaxHP, Stats.Defense, Stats.SkillDamageMultiplier);
        for (int i = 0; i < 9; i++)
        {
            int kind = i / 3, tier = i % 3;
            Do("press " + buttons[i], "run 0.6");
            Assert.Single(Slot(kind));
            Assert.Equal((before.MaxHP + bonus[i].maxHp, before.Defense + bonus[i].defense, bonus[i].multiplier),
                (Stats.MaxHP, Stats.Defense, Stats.SkillDamageMultiplier));

            int sold = Count("Sound: BuySound");
            // Pressing the kind's item button sells the item; the sale is counted by one more
            // BuySound.
            Do("press " + Panels[kind] + "/Slot/ItemButton", "run 0.1");
            Assert.Equal(sold + 1, Count("Sound: BuySound"));
            // Gold after the sale is 1000 - price + refund. For tier 2 that is 1000 - 700 + 350 =
            // 650.
            Assert.Equal(1000 - prices[tier] + refunds[tier], Stats.Gold);
            Assert.Equal(before, (Stats.MaxHP, Stats.Defense, Stats.SkillDamageMultiplier));
            Assert.Empty(Slot(kind));
            Assert.False(ItemImage(kind).enabled);
            Assert.True(ExampleShown(kind));
            // Resets the gold so that every purchase starts from 1000.
            Do("set Player PlayerStats._gold 1000");
        }
        // After all the bonuses are taken back, HP must not be left above MaxHP.
        Assert.Equal(Stats.MaxHP, Stats.HP);

        // Pressing an empty slot plays NoMoney and leaves the gold at 1000.
        Do("press PlayerInv(1)/Slot/ItemButton");
        Assert.True(Printed("Sound: NoMoney"));
        Assert.Equal(1000, Stats.Gold);
        NoScriptErrors();
    }

    [Fact]
    public void InventoryOpensWithIAndClosesWithIEscapeOrItsButtonButNotWhilePaused()
    {
        Do("run 0.5", "key I");
        Assert.True(InventoryOpen);
        Assert.True(Printed("Sound: InventoryOn"));
        Do("key I");
        Assert.True(InventoryOpen);
        Do("run 0.5", "key I");
        Assert.True(InventoryClosed);
        Assert.True(Printed("Sound: InventoryOff"));

        // Escape over the open inventory closes it without opening the pause menu.
        Do("run 0.5", "key I", "run 0.5", "key Escape");
        Assert.True(InventoryClosed);
        Assert.False(Active("PauseMenu"));
        Do("key I", "run 0.5", "press CloseInventory");
        Assert.True(InventoryClosed);

        Do("key Escape", "key I");
        Assert.True(Active("PauseMenu"));
        Assert.True(InventoryClosed);
        NoScriptErrors();
    }

    [Fact]
    public void DraggedIconFollowsTheMouseSnapsBackAndDroppedOutsideThePanelSaysDropItem()
    {
        const string icon = "PlayerInv(2)/Slot/ItemButton/ItemImage";
        EnterShop(200);
        Do("press BuyBoots", "run 0.1", "key I");
        // The icon's resting position, which every drop must return it to.
        var home = Go(icon).transform.position;

        // 1510,610 lies inside the panel: the icon follows the drag, snaps back on drop and prints
        // nothing.
        Do("drag " + icon + " 1510 610");
        Assert.True(Go(icon).transform.position == new Vector3(1510, 610, 0));
        Do("drop " + icon);
        Assert.True(Go(icon).transform.position == home);
        Assert.False(Printed("Drop Item"));

        // 700,200 lies outside the panel, so the drop prints "Drop Item". The icon still returns
        // home, and the boots stay in the slot.
        Do("drag " + icon + " 700 200");
        Assert.True(Go(icon).transform.position == new Vector3(700, 200, 0));
        Do("drop " + icon);
        Assert.True(Printed("Drop Item"));
        Assert.True(Go(icon).transform.position == home);
        Assert.IsType<BootsFirst>(Assert.Single(Inv.bootsItems));
        NoScriptErrors();
    }
}
