// Issue 24: the enemies' sight range, health bars and deaths, played in the host's GameScene.
using UnityEngine.UI;
using Xunit;

public class Issue24Tests : GameTest
{
    public Issue24Tests() : base("GameScene") { }

    static EnemyAI Ai(string enemy) => Go(enemy).GetComponent<EnemyAI>();

    [Theory]
    [InlineData("Skeleton", "SkeletonAI")]
    [InlineData("MageSkeleton", "MageSkeletonAI")]
    [InlineData("Rhino", "RhinoEnemyAI")]
    [InlineData("Gladiator", "GladiatorSkeletonAI")]
    public void ASightRangeReducedAgainAfterItsTimerRanOutHoldsAgain(string enemy, string ai)
    {
        Do($"set {enemy} {ai}.sightRange 6", $"set {enemy} {ai}.reduceSightRangeTimer 0.2", "run 0.5");
        Assert.Equal(25, Ai(enemy).sightRange);
        Do($"set {enemy} {ai}.sightRange 6", "run 1");
        Assert.Equal(6, Ai(enemy).sightRange);
        NoScriptErrors();
    }

    [Theory]
    [InlineData("Skeleton", "SkeletonAI")]
    [InlineData("Gladiator", "GladiatorSkeletonAI")]
    public void AnExplosionThatLeavesTwentyHealthSlidesTheHealthBarDown(string enemy, string ai)
    {
        Do($"set {enemy} {ai}.health 70");
        Cast(7, At(enemy).x, At(enemy).z);
        for (int i = 0; i < 50 && Ai(enemy).health > 20; i++) Do("run 0.02");
        Assert.Equal(20, Ai(enemy).health);
        var bar = Get<Image>(enemy + "/HpCanvas/HpBar");
        float low = 20 / Ai(enemy).maxHealth;
        Do("run 0.06");
        Assert.True(bar.fillAmount > low + 0.1f, "the bar snapped to " + bar.fillAmount);
        Do("run 1");
        Assert.Equal(low, bar.fillAmount, 2);
        NoScriptErrors();
    }

    [Fact]
    public void ACrabBlastedBelowZeroHealthIsDestroyed()
    {
        Blast(At("Crab"));
        Do("run 0.1");
        Assert.Null(Go("Crab"));
        NoScriptErrors();
    }
}
