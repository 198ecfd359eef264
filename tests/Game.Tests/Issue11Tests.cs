// The tutorial: its steps as the player plays them, its spawner, and skipping it.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue11Tests : GameTest
{
    static global::Tutorial Tutorial => Get<global::Tutorial>("Tutorial");
    static TutorialSpawner Spawner => Get<TutorialSpawner>("TutorialSpawner/Spawner");

    // Fights the enemies near a point as a player does: walks up to each in turn and rains crystals (slot 1) on it,
    // strong enough to kill, then waits out the cooldown.
    static void Fight(Vector3 point)
    {
        // A tenfold skill multiplier makes one rain kill each enemy it hits, so the fight ends
        // within the shown waits.
        Do("set Player PlayerStats._skillDmgMultiplier 10");
        // The list is taken before the fight, since enemies can be destroyed or die while an
        // earlier one is fought.
        foreach (var enemy in Engine.SceneObjects.Select(o => o.GetComponent<EnemyAI>()).Where(a => a != null && Vector3.Distance(a.transform.position, point) < 14).ToList())
        {
            // A destroyed enemy compares equal to null in Unity, and a dying one needs no more
            // rain.
            if (enemy == null || enemy.isDying) continue;
            var at = enemy.transform.position;
            // The click stops two units short on z, so the player halts beside the enemy instead
            // of walking into it.
            Do(FormattableString.Invariant($"click {at.x} {at.z - 2}"), "run 1.5");
            // The enemy may have moved during the 1.5 s walk, so its position is read again before
            // aiming.
            at = enemy.transform.position;
            // 10.1 s outlasts the 10 s cooldown of slot 1, so the next enemy can be hit at once.
            Do(FormattableString.Invariant($"mouse {at.x} {at.z}"), "key Alpha1", "run 10.1");
        }
    }

    /// <summary>
    /// Tab opens the skill tree, the commands run in it, and Tab closes it after 0.6 s.
    /// </summary>
    static void Tree(params string[] commands) => Do(new[] { "key Tab" }.Concat(commands).Concat(new[] { "run 0.6", "key Tab" }).ToArray());

    [Fact]
    public void EachStepAdvancesOnWhatThePlayerDoesToTheFireworks()
    {
        PlayFromMenu();
        Assert.Equal(0, Tutorial.Index);
        Assert.True(Go("Tutorial/Step0").activeSelf && !Go("Tutorial/Step1").activeSelf);
        // The click and the tree opened and closed are two steps: 0 to 2.
        Do("click -249 150", "key Tab", "run 0.1", "key Tab", "run 0.1");
        Assert.Equal(2, Tutorial.Index);
        // Unlocking, selecting and equipping two skills make five steps: 2 to 7.
        Do("key Tab", "press Skill0", "press Skill1", "press Skill2", "press Skill3", "run 0.6", "press Skill0", "key Alpha1", "press Skill1", "key Alpha2", "key Tab", "run 0.1");
        Assert.Equal(7, Tutorial.Index);
        Do("click -250 203", "run 11.5");
        Assert.Equal(8, Tutorial.Index);
        Fight(new Vector3(-250, 0, 200));
        Assert.Equal(9, Tutorial.Index);
        Tree("press Reset", "run 0.1", "press Skill4", "press Skill0", "run 0.6", "press Skill4", "key Q", "press Skill0", "key Alpha1");
        Assert.Equal(11, Tutorial.Index);
        // The second pair may walk into the rain that is still falling.
        Do("mouse -250 205", "key Q", "run 10.5");
        Assert.InRange(Tutorial.Index, 13, 14);
        Fight(new Vector3(-250, 0, 200));
        Do("run 15.1");
        Assert.Equal(15, Tutorial.Index);
        Tree("press Reset", "run 0.1", "press Skill4", "press Skill5", "press Skill0", "key Alpha1");
        Do("run 0.1");
        Assert.Equal(18, Tutorial.Index);
        // The gates start closing from here on, so the walk below meets them.
        Assert.True(Spawner.closeGates);
        Do("click -230 213", "run 8");
        // Within 8 s the first gate has reached its stop point.
        Assert.True(Vector3.Distance(At("TutorialSpawner/Gate1"), At("TutorialSpawner/GateStop1")) < 4);
        Fight(new Vector3(-230, 0, 210));
        Assert.Equal(20, Tutorial.Index);
        Do("click -235 130", "run 17");
        Assert.Equal(21, Tutorial.Index);
        // Pausing and resuming must not stall the last step before the fireworks.
        Do("key Escape", "run 0.1", "key Escape", "run 10.5");
        Assert.True(Get<ParticleSystem>("Tutorial").isPlaying);
        Assert.True(Printed("Sound: Fireworks"));
        Do("run 10");
        Assert.Null(Go("Tutorial"));
        Assert.True(Printed("Sound: FinalExplosion"));
        Assert.True(Printed("Sound: SurroundedByIdiots"));
        // Each step done plays StepDone; 14 is a floor, since some steps may pass together.
        Assert.True(Count("Sound: StepDone") >= 14);
    }

    [Fact]
    public void SpaceInTheFirstStepsOrTheTutorialOffEndsItWithTheRewards()
    {
        PlayFromMenu();
        // Space at step 0 skips the tutorial and still pays its rewards: 40 EXP and 100 gold.
        Do("key Space", "run 3");
        Assert.Null(Go("Tutorial"));
        Assert.Null(Go("TutorialSpawner"));
        Assert.Equal(40f, Stats.Experience);
        Assert.Equal(100, Stats.Gold);

        GameHost.Start();
        // The tutorial is turned off before its first frame, and it must still pay the same gold.
        Do("load GameScene", "set Tutorial Tutorial.tutorialEnabled false", "run 0.1");
        Assert.Null(Go("Tutorial"));
        Assert.Equal(100, Stats.Gold);
    }

    [Fact]
    public void SpaceLaterInTheTutorialDoesNotSkipIt()
    {
        PlayFromMenu();
        // The tree opened and closed brings the tutorial past the steps where Space skips.
        Do("click -249 150", "key Tab", "run 0.1", "key Tab", "key Space", "run 0.1");
        Assert.NotNull(Go("Tutorial"));
        Assert.Equal(0f, Stats.Experience);
    }
}
