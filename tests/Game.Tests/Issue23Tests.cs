// Issue 23: the knockbacks that end with their skill, and the crystal rain cast on the ground.
using UnityEngine;
using Xunit;

public class Issue23Tests : GameTest
{
    public Issue23Tests() : base("GameScene") => Do("run 1");

    static Rigidbody Body(string name) => Get<Rigidbody>(name);

    [Fact]
    public void AnEnemyKickedJustBeforeTheKickEndsAtTheRockStandsAgain()
    {
        // The stopped skeleton is set against the rock, and the player kicks toward it from z =
        // 136, so the hit lands near the end of the kick.
        Do("set Skeleton NavMeshAgent.speed 0");
        Place("Skeleton", -263.5f, 131.3f);
        Place("Player", -262, 136);
        Cast(13, -262, 120);
        Do("run 2");
        // Two seconds later the kick object is inactive, and the skeleton took exactly one hit
        // down to 80.
        Assert.False(Active("FlyingKick"));
        Assert.Equal(80, Get<EnemyAI>("Skeleton").health);
        var at = At("Skeleton");
        // One more second shows the skeleton kinematic again and unmoved, so no knockback goes on
        // after the kick has ended.
        Do("run 1");
        Assert.True(Body("Skeleton").isKinematic);
        Assert.Equal(at, At("Skeleton"));
        NoScriptErrors();
    }

    [Fact]
    public void AnEnemySweptJustBeforeTheSweepEndsCanBeSweptAgain()
    {
        Do("set Skeleton NavMeshAgent.speed 0");
        Place("Skeleton", -240, 160);
        Cast(14, -240, 150);
        Do("run 1.4");
        // The skeleton is moved into the sweep's path just before the sweep ends. It is hit once
        // (80) and is kinematic again.
        Place("Skeleton", -248, 150);
        Do("run 0.5");
        Assert.False(Active("ElectricSweep"));
        Assert.Equal(80, Get<EnemyAI>("Skeleton").health);
        Assert.True(Body("Skeleton").isKinematic);
        // After 6 s a second sweep must hit it again, from 80 down to 45, a 35-point hit.
        Do("run 6");
        Place("Skeleton", -248, 150);
        Cast(14, -240, 150);
        Do("run 1");
        Assert.Equal(45, Get<EnemyAI>("Skeleton").health);
        NoScriptErrors();
    }

    [Fact]
    public void CrystalRainCastOnTheGroundFallsWhereThePlayerClicked()
    {
        Do("set Skeleton NavMeshAgent.speed 0");
        Place("Skeleton", -241, 161);
        Cast(0, -240, 160);
        // Right at the cast, the effect stands 5 units above the clicked ground point.
        Assert.Equal(new Vector3(-240, 5, 160), At("CrystalRainEffect"));
        Do("run 2");
        Assert.True(Get<EnemyAI>("Skeleton").health < 100);
        NoScriptErrors();
    }
}
