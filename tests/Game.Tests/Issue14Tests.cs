// Issue 14: forces in the physics step, the flying kick's explosion force, agents on their ground, turning capsules; the fall pit.
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue14Tests : GameTest
{
    /// <summary>
    /// Each test starts in GameScene after one second of play, so everything has settled.
    /// </summary>
    public Issue14Tests() : base("GameScene") => Do("run 1");

    static Vector3 Pos => At("Player");

    [Fact]
    public void ThePlayerPutAboveTheGroundFallsToItStandingOrWalkingAndWalksOnAtGroundHeight()
    {
        // The player starts 3 units above the ground and must be back near y = 0 within a second.
        Place("Player", new Vector3(-250, 3, 150));
        Do("run 1");
        Assert.InRange(Pos.y, -0.2f, 0.05f);
        Place("Player", new Vector3(-250, 3, 150));
        // The same fall must also work while the player is walking to a click.
        Do("click -240 150", "run 0.5");
        Assert.InRange(Pos.y, -0.2f, 0.05f);
        Do("run 2");
        Assert.InRange(Pos.y, -0.2f, 0.2f);
        // After the walk the player stands within 0.3 of the clicked x, -240.
        Assert.InRange(Pos.x, -240.3f, -239.7f);
    }

    [Fact]
    public void WalkingIntoThePitPutsThePlayerBackOnTheNearestGroundButWalkingAlongItsEdgeDoesNot()
    {
        // The walk north along x = -220.5 follows the pit's edge and ends at the clicked z. The
        // next click, at -210, leads into the pit and puts the player back near (-249.5, 150).
        Place("Player", -220.5f, 135);
        Do("click -220.5 155", "run 4.5");
        Assert.InRange(Pos.z, 154.7f, 155.3f);
        Do("click -210 155", "run 0.5");
        Assert.InRange(Pos.x, -250.5f, -248.5f);
        Assert.InRange(Pos.z, 149.5f, 150.5f);
    }

    [Fact]
    public void EnemiesPushedByTheMenuSpinOrTheElectricSweepStayOnTheGround()
    {
        Do("load MenuScene");
        var skeletons = Engine.SceneObjects.Where(s => s.name == "Skeleton").ToList();
        bool pushed = false;
        // Watches 500 menu frames for any skeleton turning non-kinematic, which marks a push.
        // Every skeleton must end on y = 0 to three decimals.
        for (int i = 0; i < 500; i++) { Engine.Step(); pushed |= skeletons.Any(s => !s.GetComponent<Rigidbody>().isKinematic); }
        Assert.True(pushed);
        Assert.All(skeletons, s => Assert.Equal(0, s.transform.position.y, 3));

        Do("load GameScene", "run 1");
        Place("Skeleton", -248, 150);
        // The sweep (skill 14) cast from the player pushes the skeleton toward +x, and it must
        // stay at ground height.
        Cast(14, -240, 150);
        Do("run 1");
        Assert.True(At("Skeleton").x > -248);
        Assert.Equal(0, At("Skeleton").y, 3);
        NoScriptErrors();
    }

    [Fact]
    public void ThePlayerWalksOnAwayFromTheRockAfterTouchingIt()
    {
        // The rock stops the walk; a second click away from it must move the player south past z =
        // 122.
        Do("click -263 126", "run 6");
        Assert.False(Player.isMoving);
        Do("click -262 120", "run 2");
        Assert.True(Pos.z < 122);
    }

    [Fact]
    public void EnemiesHitByTheFlyingKickAreKnockedBack()
    {
        string[] enemies = { "Skeleton", "Crab", "Gladiator" };
        for (int i = 0; i < 3; i++)
        {
            // Speed 0 keeps each enemy where it is placed: x = -244, -241 and -238, on a line
            // toward the kick's target at -230.
            Do($"set {enemies[i]} NavMeshAgent.speed 0");
            Place(enemies[i], -244 + 3 * i, 150);
        }
        Cast(13, -230, 150);
        Do("run 1.6");
        // Each enemy must end more than 0.3 past its start in +x.
        for (int i = 0; i < 3; i++) Assert.True(At(enemies[i]).x > -244 + 3 * i + 0.3f, enemies[i]);
        NoScriptErrors();
    }
}
