// Issue 15b: enemy weapons swung by their attack clips, and the crystal rain on a group of mixed enemies.
using System.Linq;
using UnityEngine;
using Xunit;

public class Issue15bTests : GameTest
{
    // Open ground on the start tile, away from every enemy.
    static readonly Vector3 Quiet = new Vector3(-240, 0, 160);

    public Issue15bTests() : base("GameScene") => Do("run 0.1", "set Player PlayerStats._hp 239", "run 0.1");

    [Fact]
    public void EachSwingHurtsThePlayerStandingInReach()
    {
        // Each enemy's hits on the player: the sound the player's code plays and the damage it takes.
        foreach (var (enemy, hits) in new[]
        {
            ("Skeleton", new[] { ("GetsHitBySkeleton", 10) }),
            ("Gladiator", new[] { ("GetsHitBySkeleton", 10), ("GladiShieldImpact", 20) }),
            ("Rhino", new[] { ("GetsHitByRhinoClaws", 10), ("GetsHitByRhinoJump", 25) }),
        })
        {
            // A fresh host per enemy starts the sound counts at zero.
            GameHost.Start();
            Do("load GameScene", "run 0.1", "set Player PlayerStats._hp 239", "run 0.1");
            Place(enemy, Quiet);
            // 1.5 units in front of the enemy is within the reach of every swing.
            Place("Player", Quiet - new Vector3(0, 0, 1.5f));
            Do("run 9");
            // All three enemies swing with the sound SkeletonSwing.
            int swings = Count("Sound: SkeletonSwing");
            Assert.True(swings >= 4 && hits.All(h => Count("Sound: " + h.Item1) > 0), enemy);
            // Each swing lands exactly one hit of one of the enemy's kinds.
            Assert.Equal(swings, hits.Sum(h => Count("Sound: " + h.Item1)));
            // For example three sword hits and one shield hit on the Gladiator leave 240 - 3*10 -
            // 20 = 190.
            Assert.Equal(240 - hits.Sum(h => h.Item2 * Count("Sound: " + h.Item1)), Stats.HP);
            NoScriptErrors();
        }
    }

    [Fact]
    public void CrystalRainHurtsEachEnemyOfAMixedGroupWithoutErrors()
    {
        var group = new[] { "Skeleton", "Gladiator", "MageSkeleton", "Rhino", "Crab" };
        for (int i = 0; i < group.Length; i++)
        {
            Do($"set {group[i]} NavMeshAgent.speed 0");
            // Offsets in a 1.5 grid: (-1.5,0), (0,0), (1.5,0), (-1.5,1.5), (0,1.5).
            Place(group[i], Quiet + new Vector3(i % 3 - 1, 0, i / 3) * 1.5f);
        }
        var ais = group.Select(n => Get<EnemyAI>(n)).ToArray();
        var health = ais.Select(a => a.health).ToArray();
        // The rain falls at the grid's centre, so every enemy is within it.
        Cast(0, Quiet.x, Quiet.z);
        Do("run 4");
        for (int i = 0; i < group.Length; i++) Assert.True(ais[i].health < health[i], group[i]);
        NoScriptErrors();
    }
}
