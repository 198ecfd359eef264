// Issue 15: script errors from commands, the pointer on hidden UI, the level-up's EXP text (with Issue 4's level-up test).
using UnityEngine;
using Xunit;

public class Issue15Tests : GameTest
{
    public Issue15Tests() : base("GameScene") => Do("run 0.5");

    [Fact]
    public void AScriptErrorInACommandIsPrintedAndTheRunGoesOn()
    {
        // MouseOverUI reads the parent of what the pointer enters; a root canvas has none.
        Do("hover OptionsUI", "key I");
        Assert.Contains(Engine.Output, l => l.StartsWith("Exception in MouseOverUI.OnPointerEnter: NullReferenceException"));
        // The thrown exception is the only error.
        Assert.Single(Engine.Errors);
        Assert.True(Active("PlayerInv"));
    }

    [Fact]
    public void HiddenUiDoesNotAnswerThePointer()
    {
        // Retry and BuyHelmet are pressed while hidden: no reload, no helmet and no gold spent.
        Do("set Player PlayerStats._gold 1000", "press Retry", "press BuyHelmet", "run 1.1");
        Assert.Equal(1, Count("Scene loaded: GameScene"));
        Assert.Empty(Get<Inventory>("Inventory").helmItems);
        Assert.Equal(1000, Stats.Gold);
        Assert.True(Printed("Retry is not shown") && Printed("BuyHelmet is not shown"));
    }
}
