// Issue 6: the enemies and the spawner rooms of GameScene, against the player.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the enemies and spawner rooms of GameScene against the player and checks positions,
/// animations, HP, sounds and rewards over simulated time. A test usually places an enemy and the
/// player with Meet and advances time with run commands. It may walk the player in with CloseIn,
/// then kills the enemy with Blast and checks the reward in Died. Expected HP values are counted
/// down from full health, one hit at a time.
/// </summary>
public class Issue6Tests : GameTest
{
    // Open ground on the start tile, away from every enemy.
    static readonly Vector3 Quiet = new Vector3(-240, 0, 160), Room = new Vector3(-230, 0, 210);
    /// <summary>
    /// Object path plus component prefix, so a set command names a spawner field by appending the
    /// field name.
    /// </summary>
    const string Spawner = "SpawnerRoom/Spawner EnemySpawnerSystem.";
    const string Shield = "L_Hand/bronzeshield/Collider";

    // The player's health has filled up (240) when a test begins.
    public Issue6Tests() : base("GameScene") => Do("run 0.1", "set Player PlayerStats._hp 239", "run 0.1");

    /// <summary>
    /// Invariant culture keeps the decimal point a dot in command strings, whatever the machine's
    /// locale.
    /// </summary>
    static string F(float f) => f.ToString(CultureInfo.InvariantCulture);
    static bool Playing(string path, string clip) => Get<Animation>(path).IsPlaying(clip);

    // The enemy stands on the quiet ground, the player `gap` south of it.
    static T Meet<T>(string enemy, float gap) where T : EnemyAI
    {
        Place(enemy, Quiet);
        Place("Player", Quiet - new Vector3(0, 0, gap));
        return Get<T>(enemy);
    }

    // The player walks up to `stop` from the enemy's centre.
    static void CloseIn(string enemy, float stop)
    {
        // d points from the enemy to the player, scaled to stop, so the click lands stop units
        // from the enemy on the player's side. For example, with the enemy at Quiet, the player 3
        // south and stop 1.2, the click goes to (-240, 158.8).
        Vector3 e = At(enemy), d = (At("Player") - e).normalized * stop;
        Do($"click {F(e.x + d.x)} {F(e.z + d.z)}");
    }

    /// <summary>
    /// Gives one entry per Enemy-layer collider in the sphere, null where that collider's object
    /// has no EnemyAI.
    /// </summary>
    static EnemyAI[] Near(Vector3 at, float radius) =>
        Physics.OverlapSphere(at, radius, LayerMask.GetMask("Enemy")).Select(c => c.GetComponent<EnemyAI>()).ToArray();

    // Dying: the kill counts, the player gets its 10 EXP and 20 gold, and it is gone 2 s later.
    static void Died(EnemyAI enemy)
    {
        // Holds only when this is the test's first kill, since the tracker must read exactly 1.
        Assert.True(enemy.isDying && GameManager.instance.killTracker == 1 && Stats.Experience == 10 && Stats.Gold == 20);
        Do("run 2");
        Assert.True(enemy == null);
    }

    [Fact]
    public void OutOfEveryRangeTheEnemiesPatrolAndNoneAttacks()
    {
        var crab = Get<EnemyAI>("Crab");
        var skeleton = Get<SkeletonAI>("Skeleton");
        var walkers = new EnemyAI[] { Get<MageSkeletonAI>("MageSkeleton"), Get<RhinoEnemyAI>("Rhino"), Get<GladiatorSkeletonAI>("Gladiator") };
        var seen = walkers.Select(_ => "").ToArray();
        Vector3 crabStart = At("Crab");
        var points = new HashSet<Vector3>();
        bool waited = false;
        // 300 steps of 0.02 s give 6 s of patrol.
        for (int f = 0; f < 300; f++)
        {
            Do("run 0.02");
            waited |= Playing("Skeleton", "waitingforbattle");
            points.Add(skeleton.walkPoint);
            for (int i = 0; i < walkers.Length; i++)
            {
                // Counts how many of the three waypoint flags are set and appends the count only
                // when it changes, so samples 1,1,2,3,3,0 record as "1230".
                var hits = Enumerable.Range(1, 3).Count(n => Field<bool>(walkers[i], "hitWaypoint" + n)).ToString();
                if (!seen[i].EndsWith(hits)) seen[i] += hits;
            }
        }
        Assert.True(crab.walkPointSet && Physics.Raycast(crab.walkPoint, Vector3.down, 3, LayerMask.GetMask("Ground")));
        Assert.True(Vector3.Distance(crabStart, At("Crab")) > 1);
        Assert.True(waited && points.Count >= 2);
        // The mage and the rhino must reach waypoints 1, 2 and 3 in turn and then reset to none;
        // the gladiator only needs to reach the third within the 6 s.
        Assert.True(seen[0].StartsWith("1230") && seen[1].StartsWith("1230") && seen[2].StartsWith("123"), string.Join(" ", seen));
        Assert.Equal(240, Stats.HP);
        Assert.False(Printed("Sound: SkeletonSwing"));
        NoScriptErrors();
    }

    [Fact]
    public void CrabChasesThenStandsFacingThePlayerAndShootsHimEveryTwoSeconds()
    {
        var crab = Meet<EnemyAI>("Crab", 10);
        Do("run 0.5");
        // After 0.5 s the crab has moved more than 1 unit south, toward the player.
        Assert.True(At("Crab").z < Quiet.z - 1);
        Do("run 1");
        // One projectile hit costs 12 HP. The crab's destination is then its own position, so it
        // stands and turns to face the player.
        Assert.True(Stats.HP == 228 && Count("Sound: CrabProjectileImpact") == 1);
        Assert.Equal(At("Crab"), crab.agent.destination);
        Assert.True(Vector3.Dot(crab.transform.forward, (At("Player") - At("Crab")).normalized) > 0.99f);
        Do("run 2");
        Assert.Equal(216, Stats.HP);
        NoScriptErrors();
    }

    [Fact]
    public void CrabProjectilePassesEnemiesAndIsGoneOnAnythingElse()
    {
        Meet<EnemyAI>("Crab", 5);
        // The mage stands halfway between them, and HP 228 after 0.3 s shows the shot passed
        // through it.
        Place("MageSkeleton", Quiet - new Vector3(0, 0, 2.5f));
        Do("run 0.3");
        Assert.Equal(228, Stats.HP);
        // Next shot: the player stands in the shop (which heals him), its trigger in the way.
        Place("Crab", new Vector3(-235, 0, 135));
        Place("Player", new Vector3(-235, 0, 129.5f));
        Do("run 1.5");
        int flying = 0;
        // Counts the frames out of 20 (0.4 s) in which a projectile is alive; 1 to 3 means it
        // vanished right after leaving, with no second impact sound.
        for (int f = 0; f < 20; f++, Do("run 0.02")) flying += Go("CrabProjectile(Clone)") != null ? 1 : 0;
        Assert.InRange(flying, 1, 3);
        Assert.True(Stats.HP == 240 && Count("Sound: CrabProjectileImpact") == 1);
        NoScriptErrors();
    }

    [Fact]
    public void SkeletonChasesStabsThePlayerAndDancesOnHisDeath()
    {
        var skeleton = Meet<SkeletonAI>("Skeleton", 4);
        // At 10 HP a single stab kills the player.
        Do("set Player PlayerStats._hp 10", "run 0.3");
        Assert.True(Playing("Skeleton", "run") && skeleton.agent.destination == At("Player"));
        Do("run 0.4");
        Assert.True(Printed("Sound: SkeletonSwing") && Printed("Sound: GetsHitBySkeleton") && GameManager.instance.playerIsDead);
        Do("run 0.1");
        Assert.True(Playing("Skeleton", "dance"));
        NoScriptErrors();
    }

    [Fact]
    public void SkeletonHitWidensItsSightItsBarFollowsAndAtZeroItDiesAndPays()
    {
        var skeleton = Get<SkeletonAI>("Skeleton");
        Place("Skeleton", -246, 150);
        Equip(7, "Alpha2");
        Cast(10, -240, 150);
        Do("run 2.2");
        // Skill 10's hit leaves the skeleton at 40 health and widens its sight range to 25.
        Assert.True(skeleton.health == 40 && skeleton.sightRange == 25);
        Do("run 2.5");
        // The fill is checked within a band rather than at one exact value.
        Assert.InRange(Field<Image>(skeleton, "hpSlider").fillAmount, 0.39f, 0.5f);
        var canvas = Go("Skeleton/HpCanvas").transform;
        Assert.True(Vector3.Dot(canvas.forward, (Camera.main.transform.position - canvas.position).normalized) > 0.99f);
        // Blasts with the Alpha2 key, which Equip was given together with skill 7.
        Blast(At("Skeleton"), "Alpha2");
        Assert.True(Playing("Skeleton", "die"));
        Died(skeleton);
        Assert.Equal("1", Get<TMPro.TextMeshProUGUI>("KillsText").text);
        NoScriptErrors();
    }

    [Fact]
    public void MageChasesShootsABlueBallThatHurtsThePlayerAndDiesLikeTheSkeleton()
    {
        var mage = Meet<MageSkeletonAI>("MageSkeleton", 7);
        Do("run 0.1");
        Assert.Equal(At("Player"), mage.agent.destination);
        Do("run 0.5");
        Assert.True(Playing("MageSkeleton", "attack"));
        var ball = Go("BlueBall(Clone)").transform;
        float z = ball.position.z;
        Do("run 0.1");
        // The ball moved more than 0.4 units south in 0.1 s, toward the player; its hit later
        // costs 15 HP.
        Assert.True(ball.position.z < z - 0.4f);
        Do("run 1");
        Assert.True(Stats.HP == 225 && Printed("Sound: GetsHitByMage"));
        Blast(At("MageSkeleton"));
        Assert.True(Playing("MageSkeleton", "die"));
        Died(mage);
        NoScriptErrors();
    }

    [Fact]
    public void RhinoClawsThePlayerWhoClosesInJumpsAtHimEveryFewSecondsAndSitsDead()
    {
        var rhino = Meet<RhinoEnemyAI>("Rhino", 3);
        Do("run 0.3");
        // Walks to 1.2 units from the rhino so its claws reach him; each swing costs 10.
        CloseIn("Rhino", 1.2f);
        Do("run 0.5");
        Assert.True(Stats.HP == 230 && Printed("Sound: GetsHitByRhinoClaws"));
        var jump = Go("Rhino/ClawJumpAttack");
        int on = 0;
        // Samples 4 s in 0.02 s steps, and the jump attack object must be active in 1 to 10 of the
        // 200 frames.
        for (int f = 0; f < 200; f++, Do("run 0.02")) on += jump.activeSelf ? 1 : 0;
        Assert.InRange(on, 1, 10);
        // One more claw swing (10) and the jump (25).
        Assert.True(Stats.HP == 195 && Printed("Sound: GetsHitByRhinoJump"));
        Blast(At("Rhino"));
        Assert.Equal("Sit_Dead_1", rhino.GetComponent<Animator>().playedState);
        Died(rhino);
        NoScriptErrors();
    }

    [Fact]
    public void GladiatorBashesWithItsShieldWhenReadyThenStabsWithItsSword()
    {
        // Waits 4.1 s first so the shield bash is ready when the player arrives 2.3 units away.
        Do("run 4.1");
        var gladiator = Meet<GladiatorSkeletonAI>("Gladiator", 2.3f);
        Do("run 0.1");
        Assert.True(Go(Shield).activeSelf && Playing("Gladiator", "gethit") && Printed("Sound: GladiShieldImpact"));
        // The shield bash costs 20 HP, and its collider is off again within 0.6 s.
        Assert.Equal(220, Stats.HP);
        Do("run 0.6");
        Assert.False(Go(Shield).activeSelf);
        Do("run 1.5");
        Assert.True(Playing("Gladiator", "attack"));
        CloseIn("Gladiator", 1.2f);
        Do("run 0.4");
        // After closing to 1.2 units, the sword stab costs 10 more.
        Assert.Equal(210, Stats.HP);
        Blast(At("Gladiator"));
        Assert.True(Playing("Gladiator", "die"));
        Died(gladiator);
        NoScriptErrors();
    }

    [Fact]
    public void EnemySpawnerPutsOutASkeletonEveryFiveSecondsStrongerByTheKills()
    {
        var first = Get<SkeletonAI>("SkeletonPrefab(Clone)");
        Assert.True(first.health == 100 && Vector3.Distance(At("EnemySpawner"), first.transform.position) < 1);
        Blast(At("SkeletonPrefab(Clone)"));
        // 4.5 s after the kill nothing has spawned yet. At 4.8 s the next skeleton appears with
        // 105 health, 5 more for the one kill.
        Do("run 4.5");
        Assert.Null(Go("SkeletonPrefab(Clone)"));
        Do("run 0.3");
        Assert.Equal(105, Get<SkeletonAI>("SkeletonPrefab(Clone)").health);
        NoScriptErrors();
    }

    [Fact]
    public void SpawnerRoomClosesSpawnsTwoKindsThroughShrinkingPortalsAndOpensWhenAllAreKilled()
    {
        var portals = new[] { Get<ParticleSystem>("SpawnerRoom/Portal1"), Get<ParticleSystem>("SpawnerRoom/Portal2") };
        var gate = Go("SpawnerRoom/Gate1");
        // The player starts 6 units south of the room centre and walks in by click, which closes
        // both gates and starts both portals.
        Place("Player", Room - new Vector3(0, 0, 6));
        Do($"click {F(Room.x)} {F(Room.z)}", "run 0.6");
        Assert.True(gate.activeSelf && Go("SpawnerRoom/Gate2").activeSelf && portals.All(p => p.isPlaying));
        Do("run 2");
        // 2 s later two enemies have come through, and the first portal's start size has shrunk to
        // 0.5.
        Assert.True(Near(Room, 8).Length == 2 && portals[0].main.startSize.constant == 0.5f);
        Do("run 1");
        var enemies = Near(Room, 8);
        Assert.True(enemies.OfType<SkeletonAI>().Count() == 2 && enemies.OfType<MageSkeletonAI>().Count() == 1 && portals.All(p => !p.isPlaying));
        Blast(Room + new Vector3(1.5f, 0, 2));
        // Killing all three opens the room, with one SecretDoor sound per gate and the dust
        // effect.
        Assert.True(Count("Sound: SecretDoor") == 2 && Get<ParticleSystem>("SpawnerRoom/Dust1").isPlaying);
        float y = gate.transform.position.y;
        Do("run 1");
        // After 1 s the gate has sunk at least 0.5 but stays at or above its stop point.
        Assert.InRange(gate.transform.position.y, At("SpawnerRoom/GateStop1").y, y - 0.5f);
        Do("run 5");
        Assert.Null(Go("SpawnerRoom"));
        NoScriptErrors();
    }

    [Fact]
    public void SpawnerRoomOfOneKindSpawnsThemOneByOneEachStrongerByTheKillsMade()
    {
        // Switches the room to one kind of enemy (index 3, a gladiator below), two of them,
        // spawned 2 s apart.
        Do($"set {Spawner}spawn2SortsOfEnemeies false", $"set {Spawner}enemyIndex1 3", $"set {Spawner}enemyCounter1 2", $"set {Spawner}spawnDelay 2");
        Place("Player", Room);
        Do("run 4.1");
        var first = Near(Room, 8).OfType<GladiatorSkeletonAI>().Single();
        // No kills yet gives 120; after the first kill the next gladiator has 125.
        Assert.Equal(120, first.health);
        Blast(first.transform.position);
        Do("run 2");
        var second = Near(Room, 8).OfType<GladiatorSkeletonAI>().Single();
        Assert.Equal(125, second.health);
        Assert.Null(Get<ParticleSystem>("SpawnerRoom/Portal1"));
        Do("run 4");
        Blast(second.transform.position);
        Assert.Equal(2, Count("Sound: SecretDoor"));
        NoScriptErrors();
    }

    [Fact]
    public void TheElectricSweepStunsAnEnemyOfAnimatorAndItsDamageOverTimeKillsACrab()
    {
        var rhino = Get<RhinoEnemyAI>("Rhino");
        var crab = Get<EnemyAI>("Crab");
        Place("Rhino", -248, 150);
        Place("Crab", -248, 151);
        Do("set Crab EnemyAI.health 30");
        Cast(14, -240, 150);
        Do("run 0.7");
        var at = At("Rhino");
        Do("run 0.3");
        // The stunned rhino has speed 0 and the animator flag set, and it does not move during the
        // check.
        Assert.True(rhino.isStunned && rhino.agent.speed == 0 && rhino.GetComponent<Animator>().GetBool("gotstunned") && At("Rhino") == at);
        Do("run 2");
        // 2 s later the stun has ended and its speed is back to 3.5, while the damage over time
        // has killed the crab that started at 30 health.
        Assert.True(!rhino.isStunned && rhino.agent.speed == 3.5f && !rhino.GetComponent<Animator>().GetBool("gotstunned"));
        Assert.True(crab == null);
        NoScriptErrors();
    }
}
