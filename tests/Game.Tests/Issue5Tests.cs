// The skill tree window, unlocking and resetting, equipping the hotbar, and casting from it.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the skill tree and hotbar through scripted key, button and mouse commands, then checks
/// the UI state, sounds, pause and cooldowns that result. Each test starts a fresh game from the
/// menu and opens the tree with Tab. It unlocks skills with the SkillN buttons and equips the
/// selected one with Alpha1, Alpha2, Alpha3 (slots 0, 1, 2) or Q (slot 6). Tree, Bar and Timers
/// fetch the live components on every read, so each assert sees current values.
/// </summary>
public class Issue5Tests : GameTest
{
    public Issue5Tests() => PlayFromMenu();

    static Skilltree Tree => Get<Skilltree>("SkillTreeCanvas");
    static Hotbar Bar => Get<Hotbar>("Slots");
    /// <summary>
    /// Per-slot cooldowns in seconds, indexed by hotbar slot rather than by skill number.
    /// </summary>
    static float[] Timers => Field<float[]>(Get<SkillActivation>("SkillActivation"), "slottimer");

    [Fact]
    public void TabOpensAndClosesTheTreePausingTheGameButNotOverThePauseMenu()
    {
        Do("key Tab");
        Assert.True(Go("SkillTreeWindow").activeSelf);
        Assert.True(Printed("Sound: SkilltreeOpen"));
        Assert.True(Time.timeScale == 0 && AudioListener.pause);
        Do("key Tab");
        Assert.False(Go("SkillTreeWindow").activeSelf);
        Assert.True(Printed("Sound: SkilltreeClose"));
        Assert.True(Time.timeScale == 1 && !AudioListener.pause);
        // With the pause menu opened by Escape, Tab is ignored and the tree stays shut.
        Do("key Escape", "key Tab");
        Assert.False(Go("SkillTreeWindow").activeSelf);
    }

    [Fact]
    public void ButtonsUnlockWithEnoughPointsAndResetGivesThemBack()
    {
        // The tree starts with 5 points and Skill3 and Skill4 cost 2 each, which leaves the 1
        // checked below.
        Do("key Tab", "press Skill3", "press Skill4", "run 0.1");
        Assert.True(Tree.skillUnlocked[3] && Tree.skillUnlocked[4]);
        Assert.Equal("", Tree.skillCostText[3].text);
        Assert.False(Tree.grey[3].activeSelf);
        Assert.Equal(1, Tree.skillPoints);
        Assert.Equal("1", Tree.skillPointWindowText.text);
        Assert.Equal(2, Count("Sound: SkillUnlock"));
        Do("press Skill5");
        Assert.False(Tree.skillUnlocked[5]);
        Assert.True(Printed("Sound: SkillBlocked"));
        // Reset refunds every spent point (back to 5), relocks and greys skill 3 with its cost
        // shown again, and empties hotbar slot 0.
        Do("key Alpha1", "press Reset", "run 0.1");
        Assert.Equal(5, Tree.skillPoints);
        Assert.False(Tree.skillUnlocked[3]);
        Assert.Equal("2", Tree.skillCostText[3].text);
        Assert.True(Tree.grey[3].activeSelf);
        Assert.Equal(-1, Bar.skillSlot[0]);
        Assert.False(Bar.iconsHotbar[0].activeSelf);
        Assert.True(Printed("Sound: SkillTreeReset"));
    }

    [Fact]
    public void SelectedSkillsGoIntoTheirSlotsAndMoveBetweenThem()
    {
        Do("key Tab", "press Skill0", "press Skill1", "press Skill4", "run 0.6");
        Do("press Skill0");
        Assert.True(Bar.selectFrame[0].activeSelf);
        Assert.True(Printed("Sound: SkillSelect"));
        Do("press Skill0");
        Assert.False(Bar.selectFrame[0].activeSelf);
        Assert.True(Printed("Sound: SkillUnSelect"));
        // A selected skill goes into the slot of the number key pressed: Alpha2 puts skill 0 into
        // slot 1 and shows its icon.
        Do("press Skill0", "key Alpha2");
        Assert.Equal(0, Bar.skillSlot[1]);
        Assert.True(Bar.iconsHotbar[1].activeSelf);
        Assert.Equal("SkillIcon0", Bar.iconsHotbar[1].GetComponent<Image>().sprite.name);
        // Another number key right after moves it, so slot 1 empties to -1 and slot 2 holds skill
        // 0.
        Do("key Alpha3");
        Assert.Equal(new[] { -1, 0 }, new[] { Bar.skillSlot[1], Bar.skillSlot[2] });
        Assert.False(Bar.iconsHotbar[1].activeSelf);
        Do("key Q");
        Assert.Equal(-1, Bar.skillSlot[6]);
        // Slot 0 refuses skill 4, but Q accepts it and the QSlot object then shows.
        Do("press Skill4", "key Alpha1");
        Assert.Equal(-1, Bar.skillSlot[0]);
        Do("key Q");
        Assert.Equal(4, Bar.skillSlot[6]);
        Assert.True(Go("QSlot").activeSelf);
        Do("press Skill2");
        Assert.True(Printed("Sound: SkillUnSelect"));
    }

    [Fact]
    public void NothingIsEquippedWhileACooldownRuns()
    {
        Do("key Tab", "press Skill0", "key Alpha1", "key Tab", "mouse -245 150", "key Alpha1", "key Tab", "press Skill1", "key Alpha2");
        Assert.Equal(-1, Bar.skillSlot[1]);
    }

    [Fact]
    public void KeysCastTheEquippedSkillsAndStartTheirCooldowns()
    {
        Do("key Tab", "press Skill0", "key Alpha1", "press Skill1", "key Alpha2", "key Tab", "mouse -245 150", "key Alpha1");
        Assert.True(Printed("Der 0. Skill wurde abgefeuert."));
        Assert.True(Go("CrystalRain").activeSelf);
        // Casting from slot 0 gives that slot 10 s of cooldown and the other equipped slot 1 s.
        Assert.Equal(10f, Timers[0], 1);
        Assert.Equal(1f, Timers[1], 1);
        Do("run 1.1");
        // After 1.1 s, 8.9 s remain and the text shows 8, the whole seconds only.
        Assert.Equal("8", Get<SkillActivation>("SkillActivation").cooldownText[0].text);
        // Slot 0 is still cooling, slot 2 is empty and slot 1's 1 s has run out, so only the
        // Alpha2 press casts.
        Do("key Alpha1", "key Alpha3", "key Alpha2");
        Assert.Equal(1, Count("Der 0. Skill wurde abgefeuert."));
        Assert.True(Printed("Der 1. Skill wurde abgefeuert."));
        Assert.Equal(2, Engine.Output.FindAll(l => l.EndsWith("Skill wurde abgefeuert.")).Count);
    }
}
