// The tutorial: its steps as the player plays them, its spawner, and skipping it.
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue11Tests : GameTest
{
    static global::Tutorial Tutorial => Get<global::Tutorial>("Tutorial");
    static TutorialSpawner Spawner => Get<TutorialSpawner>("TutorialSpawner/Spawner");

    // The spawned enemies near a point die through their own health check.
    static void KillNear(Vector3 point)
    {
        foreach (var ai in Engine.SceneObjects.Select(o => o.GetComponent<EnemyAI>()).Where(a => a != null && Vector3.Distance(a.transform.position, point) < 14))
            ai.health = 0;
        Do("run 2.5");
    }

    static void Tree(params string[] commands) => Do(new[] { "key Tab" }.Concat(commands).Concat(new[] { "run 0.6", "key Tab" }).ToArray());

    [Fact]
    public void EachStepAdvancesOnWhatThePlayerDoesToTheFireworks()
    {
        PlayFromMenu();
        CameraController.cinematicSceneEnabled = true;
        Do("click -249 150");
        CameraController.cinematicSceneEnabled = false;
        Assert.Equal(0, Tutorial.Index);
        Assert.True(Go("Tutorial/Step0").activeSelf && !Go("Tutorial/Step1").activeSelf);
        Do("click -249 150", "key Tab", "run 0.1", "key Tab", "run 0.1");
        Assert.Equal(2, Tutorial.Index);
        Do("key Tab", "press Skill0", "press Skill1", "press Skill2", "press Skill3", "run 0.6", "press Skill0", "key Alpha1", "press Skill1", "key Alpha2", "key Tab", "run 0.1");
        Assert.Equal(7, Tutorial.Index);
        Do("click -250 198", "run 10");
        Assert.Equal(8, Tutorial.Index);
        KillNear(new Vector3(-250, 0, 200));
        Assert.Equal(9, Tutorial.Index);
        Tree("press Reset", "run 0.1", "press Skill4", "press Skill0", "run 0.6", "press Skill4", "key Q", "press Skill0", "key Alpha1");
        Assert.Equal(11, Tutorial.Index);
        Do("mouse -250 195", "key Q", "run 10.5");
        Assert.Equal(13, Tutorial.Index);
        KillNear(new Vector3(-250, 0, 200));
        Do("run 15.1");
        Assert.Equal(15, Tutorial.Index);
        Tree("press Reset", "run 0.1", "press Skill4", "press Skill5", "press Skill0");
        Do("run 0.1");
        Assert.Equal(18, Tutorial.Index);
        Assert.True(Spawner.closeGates);
        Do("click -230 208", "run 8");
        KillNear(new Vector3(-230, 0, 210));
        Assert.Equal(19, Tutorial.Index);
        Do("run 7.1", "click -235 130", "run 17");
        Assert.Equal(21, Tutorial.Index);
        Do("key Escape", "run 0.1", "key Escape", "run 10.5");
        Assert.True(Get<ParticleSystem>("Tutorial").isPlaying);
        Assert.True(Printed("Sound: Fireworks"));
        Do("run 10");
        Assert.Null(Go("Tutorial"));
        Assert.True(Printed("Sound: FinalExplosion"));
        Assert.True(Printed("Sound: SurroundedByIdiots"));
        Assert.True(Count("Sound: StepDone") >= 14);
    }

    [Fact]
    public void TheSpawnerWaitsForItsColliderThenSpawnsTwoPairsAndClosesItsGates()
    {
        PlayFromMenu();
        Do("click -250 200", "run 10");
        Assert.False(Spawner.enemiesSpawned);
        Get<BoxCollider>("TutorialSpawner/Spawner").enabled = true;
        Do("click -250 195", "run 2");
        Assert.True(Spawner.enemiesSpawned);
        KillNear(new Vector3(-250, 0, 200));
        Assert.False(Spawner.enemiesSpawned);
        Do("run 1");
        Assert.True(Spawner.enemiesSpawned);
        var gate = Go("TutorialSpawner/Gate1").transform;
        KillNear(new Vector3(-250, 0, 200));
        Assert.True(Spawner.closeGates);
        Assert.True(Vector3.Distance(gate.position, Go("TutorialSpawner/GateStop1").transform.position) < 4);
    }

    [Fact]
    public void SpaceInTheFirstStepsOrTheTutorialOffEndsItWithTheRewards()
    {
        PlayFromMenu();
        Do("key Space", "run 3");
        Assert.Null(Go("Tutorial"));
        Assert.Null(Go("TutorialSpawner"));
        Assert.Equal(40f, Stats.Experience);
        Assert.Equal(100, Stats.Gold);

        GameHost.Start();
        Do("load GameScene", "set Tutorial Tutorial.tutorialEnabled false", "run 0.1");
        Assert.Null(Go("Tutorial"));
        Assert.Equal(100, Stats.Gold);
    }

    [Fact]
    public void SpaceLaterInTheTutorialDoesNotSkipIt()
    {
        PlayFromMenu();
        Do("click -249 150", "key Tab", "run 0.1", "key Tab", "key Space", "run 0.1");
        Assert.NotNull(Go("Tutorial"));
        Assert.Equal(0f, Stats.Experience);
    }
}
