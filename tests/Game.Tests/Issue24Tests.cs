// Issue 24: the enemies' sight range and deaths, played in the host's GameScene.
using Xunit;

public class Issue24Tests : GameTest
{
    public Issue24Tests() : base("GameScene") { }

    static EnemyAI Ai(string enemy) => Go(enemy).GetComponent<EnemyAI>();

    [Theory]
    [InlineData("MageSkeleton", "MageSkeletonAI")]
    [InlineData("Rhino", "RhinoEnemyAI")]
    [InlineData("Gladiator", "GladiatorSkeletonAI")]
    public void ASightRangeReducedAgainAfterItsTimerRanOutHoldsAgain(string enemy, string ai)
    {
        // Sight range 6 with a 0.2 s timer is back to 25 after 0.5 s. Setting 6 again without a
        // new timer must then hold for a full second.
        Do($"set {enemy} {ai}.sightRange 6", $"set {enemy} {ai}.reduceSightRangeTimer 0.2", "run 0.5");
        Assert.Equal(25, Ai(enemy).sightRange);
        Do($"set {enemy} {ai}.sightRange 6", "run 1");
        Assert.Equal(6, Ai(enemy).sightRange);
        NoScriptErrors();
    }

    [Fact]
    public void ACrabBlastedBelowZeroHealthIsDestroyed()
    {
        // Blast raises the skill damage so the explosion kills the crab.
        Blast(At("Crab"));
        // The extra 0.1 s gives the destroyed object time to leave the scene, after which Go
        // returns null.
        Do("run 0.1");
        Assert.Null(Go("Crab"));
        NoScriptErrors();
    }
}
