// Issue 8: the moves, the orbs and the melee skills, each cast as a player casts it.
using System;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// Checks the movement skills, the orbs and the melee skills by casting each one at a ground point
/// and then stepping the scene forward with "run" commands. Each test then asserts on positions,
/// health, agent speeds, lights, sounds and flags at fixed times after the cast. The GameTest
/// helpers (Do, Place, Cast, Get, Go, At, Printed, Count, Active) give every test the same way to
/// set up, act and inspect. Fresh scene state comes from the base constructor, so tests never
/// depend on each other's order.
/// </summary>
public class Issue8Tests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from GameScene after one
    /// extra second of run.
    /// </summary>
    public Issue8Tests() : base("GameScene") => Do("run 1");

    static EnemyAI Enemy(string name) => Get<EnemyAI>(name);
    static NavMeshAgent Agent(string name) => Get<NavMeshAgent>(name);
    static SkillActivation Activation => Get<SkillActivation>("SkillActivation");
    /// <summary>
    /// Reads the target of the main camera's CameraController, so tests can see which transform the
    /// camera is following.
    /// </summary>
    static Transform CameraTarget => Camera.main.GetComponent<CameraController>().target;

    [Fact]
    public void PoisonCloudOrbFliesToTheAimAndTheCloudPoisonsWhileInside()
    {
        // A speed of 0 keeps the skeleton on its spot, so its health reflects only whether it
        // stays inside the cloud.
        Do("set Skeleton NavMeshAgent.speed 0");
        Place("Skeleton", -238, 150);
        var light = Get<Light>("OrbLight");
        var start = light.color;
        Cast(8, -238, 150);
        Do("run 1");
        // The orb light's green channel must have risen by more than 0.1 within a second of
        // casting.
        Assert.True(light.color.g > start.g + 0.1f);
        Do("run 1.2");
        Assert.Null(Go("MagicAuraHolder").transform.parent);
        Do("run 0.5");
        // The cloud spawns at the aim point, raised to a height of 1.2.
        Assert.Equal(new Vector3(-238, 1.2f, 150), At("PoisonCloud"));
        Assert.True(Printed("Sound: PoisonCloud") && Printed("Sound: PoisonCloud2"));
        Assert.Equal("LeftHand", Go("MagicAuraHolder").transform.parent.name);
        // Health goes from 100 to 90 on the first tick, then to 80 after another 1.5 s.
        Assert.Equal(90, Enemy("Skeleton").health);
        Do("run 1.5");
        Assert.Equal(80, Enemy("Skeleton").health);
        // At x -225 the skeleton stands 13 units from the cloud's centre and takes no damage for a
        // full second.
        Place("Skeleton", -225, 150);
        Do("run 1");
        Assert.Equal(80, Enemy("Skeleton").health);
        Place("Skeleton", -238, 150);
        // After stepping back in, 0.2 s is too short for another tick, so health stays at 80.
        Do("run 0.2");
        Assert.Equal(80, Enemy("Skeleton").health);
        Do("run 1.5");
        Assert.False(Active("PoisonCloud"));
        // Once the cloud is gone, the light's green must fall below the midpoint between its start
        // value and 1.
        Assert.True(light.color.g < (start.g + 1) / 2);
        NoScriptErrors();
    }

    [Fact]
    public void IceSphereRollsSlowsOnceForThreeSecondsAndBursts()
    {
        // The agent is stopped but keeps speed 2, so the slow shows up as a speed value without
        // the skeleton moving; 1000 health keeps it alive through every hit.
        Do("set Skeleton NavMeshAgent.speed 2", "set Skeleton NavMeshAgent.isStopped true", "set Skeleton SkeletonAI.health 1000");
        Place("Skeleton", -240, 150);
        var light = Get<Light>("OrbLight");
        var start = light.color;
        Cast(9, -235, 150);
        Do("run 1");
        // The ice orb lowers the light's red channel by more than 0.1.
        Assert.True(light.color.r < start.r - 0.1f);
        Do("run 2.3");
        // Child 2 of IceSphere is taken as the ball; a non-identity local rotation shows that it
        // has rolled.
        var ball = Go("IceSphere").transform.GetChild(2);
        Assert.NotEqual(Quaternion.identity, ball.localRotation);
        Assert.True(Enemy("Skeleton").health < 1000);
        // Every hit takes a multiple of 5; for example, 985 health means 15 lost.
        Assert.Equal(0, (1000 - (int)Enemy("Skeleton").health) % 5);
        // The slow multiplies speed by 0.8: 2 × 0.8 = 1.6, compared to 3 decimals.
        Assert.Equal(1.6f, Agent("Skeleton").speed, 3);
        Assert.True(Enemy("Skeleton").isSlowed);
        // After 3.2 s more the slow is over and speed is back to 2, even though the sphere kept
        // touching the skeleton.
        Do("run 3.2");
        Assert.Equal(2f, Agent("Skeleton").speed, 3);
        Assert.False(Enemy("Skeleton").isSlowed);
        Assert.False(ball.gameObject.activeSelf);
        Do("run 3");
        Assert.False(Active("IceSphere"));
        var ps = Get<ParticleSystem>("IceSphere");
        // The burst's particle shape uses looped arc mode and emits at a constant 15 per second.
        Assert.Equal(ParticleSystemShapeMultiModeValue.Loop, ps.shape.arcMode);
        Assert.Equal(15f, ps.emission.rateOverTime.constant);
        Assert.Equal("LeftHand", Go("MagicAuraHolder").transform.parent.name);
        NoScriptErrors();
    }

    [Fact]
    public void IceSphereOrbComesBackFromTheFarCornerOfTheScreen()
    {
        Cast(9, -202.5f, 176.5f);
        Do("run 9.5");
        Assert.False(Active("IceSphere"));
        // The ?. yields a null name when the holder has no parent, so the test fails at the
        // assertion and not with an exception.
        Assert.Equal("LeftHand", Go("MagicAuraHolder").transform.parent?.name);
    }

    [Fact]
    public void JumpSmashFreezesEnemiesAndHitsALoneOneThriceHard()
    {
        Place("Skeleton", -246, 150);
        Cast(10, -240, 150);
        Do("run 0.2");
        var before = At("Skeleton");
        Assert.Equal(4.5f, Activation.GlobalCooldownProperty);
        Assert.Equal("Hips", CameraTarget.name);
        Do("run 1.7");
        // The skeleton's position is the same at 0.2 s and 1.9 s, so it was frozen in between.
        Assert.Equal(before, At("Skeleton"));
        Do("run 0.3");
        // A lone skeleton loses 60 health (100 to 40), yet only one JumpSmashHit sound plays.
        Assert.Equal(40, Enemy("Skeleton").health);
        Assert.Equal(1, Count("Sound: JumpSmashHit"));
        Do("run 1");
        // Knockback pushes the skeleton more than 0.3 in x, away from the player.
        Assert.True(At("Skeleton").x > before.x + 0.3f);
        Do("run 1");
        Assert.False(Active("JumpSmash"));
        Assert.Equal("Player", CameraTarget.name);
        Assert.Equal(1f, Activation.GlobalCooldownProperty);
        Assert.False(Player.isUsingJumpSmash);
        NoScriptErrors();
    }

    [Fact]
    public void JumpSmashOnSeveralEnemiesHitsEachHarderWithRisingPitch()
    {
        Place("Skeleton", -246, 150);
        Place("MageSkeleton", -250, 146);
        Cast(10, -240, 150);
        Do("run 2.2");
        // Health lost is sorted so the check does not depend on which enemy took which hit; one
        // loses 20, the other 22.
        var lost = new[] { 100 - Enemy("Skeleton").health, 100 - Enemy("MageSkeleton").health };
        Array.Sort(lost);
        Assert.Equal(new[] { 20f, 22f }, lost);
        // Reads the JumpSmash component's pitchBaseLine field after both hits.
        Assert.Equal(1.6f, Field<float>(Get<JumpSmash>("JumpSmash"), "pitchBaseLine"), 3);
        Do("run 0.2");
        Assert.Equal(2, Count("Sound: JumpSmashHit"));
        NoScriptErrors();
    }

    [Fact]
    public void FlyingKickPassesThroughAndKnocksBackEnemiesThenStands()
    {
        Do("set Skeleton NavMeshAgent.speed 0");
        Place("Skeleton", -244, 150);
        Cast(13, -230, 150);
        Do("run 0.5");
        Assert.True(Player.isFlyKicking);
        // Collisions between layers 6 and 11 are ignored during the kick, which lets the player
        // pass through the skeleton.
        Assert.True(Physics.GetIgnoreLayerCollision(6, 11));
        Do("run 1.1");
        Assert.Equal(80, Enemy("Skeleton").health);
        Assert.True(At("Skeleton").x > -244);
        Assert.True(Printed("Sound: FlyingKick"));
        var landed = At("Player");
        Assert.True(landed.x > -240);
        Assert.False(Active("FlyingKick"));
        Assert.Equal(landed, Player.clickPosition);
        Do("run 0.5");
        Assert.Equal(landed, At("Player"));
        NoScriptErrors();
    }

    [Fact]
    public void FlyingKickAndDodgeEndAtAnObstacle()
    {
        Place("Player", -262, 136);
        Cast(13, -262, 120);
        Do("run 1.1");
        Assert.False(Active("FlyingKick"));
        // Aimed from z 136 toward z 120, the kick stops between z 129.5 and 132 at the obstacle
        // instead of reaching the aim.
        Assert.InRange(At("Player").z, 129.5f, 132f);
        Do("run 3");
        Place("Player", -262, 132.5f);
        Cast(4, -262, 120);
        Do("run 0.4");
        Assert.False(Active("Dodge"));
        // The dodge, starting at z 132.5, also ends no further than z 129.5.
        Assert.InRange(At("Player").z, 129.5f, 132.5f);
        NoScriptErrors();
    }

    [Fact]
    public void HurricaneKickSpinsWithoutTheSwordAndHitsEnemies()
    {
        Do("set Skeleton NavMeshAgent.speed 0");
        Place("Skeleton", -248, 150);
        Cast(11, -240, 150);
        Do("run 0.3");
        Assert.True(Player.isHurricaning);
        // The sword is hidden while the kick spins and comes back once the skill object is gone.
        Assert.False(Go("Sword").activeSelf);
        Assert.Equal(90, Enemy("Skeleton").health);
        Assert.True(Get<ParticleSystem>("Impact").isPlaying);
        Assert.True(Printed("Sound: HurricaneKick"));
        Do("run 3");
        Assert.False(Active("HurricaneKick"));
        Assert.True(Go("Sword").activeSelf);
        Assert.False(Player.isHurricaning);
        NoScriptErrors();
    }

    [Fact]
    public void DashGoesTowardTheMouseThroughEnemiesAndStopsDead()
    {
        Cast(5, -240, 150);
        Do("run 0.3");
        Assert.True(Player.isDashing);
        Assert.True(Physics.GetIgnoreLayerCollision(6, 11));
        Do("run 0.5");
        Assert.False(Active("Dash"));
        var end = At("Player");
        Assert.True(end.x > -245);
        // Zero rigidbody velocity at the end means the dash stops dead and does not slide.
        Assert.Equal(Vector3.zero, Player.GetComponent<Rigidbody>().velocity);
        // The layer 6/11 collision ignore set during the dash is turned off again when it ends.
        Assert.False(Physics.GetIgnoreLayerCollision(6, 11));
        Do("run 0.5");
        Assert.Equal(end, At("Player"));
        NoScriptErrors();
    }

    [Fact]
    public void DodgeRollsTowardTheMouseOnTheGround()
    {
        Cast(4, -250, 160);
        Do("run 0.2");
        Assert.True(Player.isDodging);
        Do("run 0.4");
        Assert.False(Active("Dodge"));
        Assert.False(Player.isDodging);
        Assert.True(At("Player").z > 151.5f);
        // A y of 0 (to 3 decimals) shows the roll stays on the ground.
        Assert.Equal(0, At("Player").y, 3);
        NoScriptErrors();
    }

    [Fact]
    public void EarthShatterHitsAndKnocksBackWhatItsParticlesReach()
    {
        Do("set Skeleton NavMeshAgent.speed 0", "set Skeleton SkeletonAI.health 1000");
        Place("Skeleton", -246, 150);
        Cast(12, -240, 150);
        Do("run 0.5");
        Assert.Equal(new Vector3(-248.5f, 0, 150), At("EarthShatter"));
        float lost = 1000 - Enemy("Skeleton").health;
        // Any hit count passes, as long as each hit takes 20.
        Assert.True(lost > 0 && lost % 20 == 0);
        Assert.True(At("Skeleton").x > -246);
        Assert.True(Player.skillSelected);
        Do("run 0.6");
        // skillSelected is still set 0.5 s after the cast and cleared by 1.1 s.
        Assert.False(Player.skillSelected);
        NoScriptErrors();
    }

    [Fact]
    public void ElectricSweepStunsPoisonsAndHitsThenGivesTheSwordBack()
    {
        Do("set Skeleton NavMeshAgent.speed 2", "set Skeleton NavMeshAgent.isStopped true");
        Place("Skeleton", -248, 150);
        Cast(14, -240, 150);
        Do("run 0.1");
        Assert.Equal(3f, Activation.GlobalCooldownProperty);
        Assert.False(Go("Sword").activeSelf);
        Do("run 0.6");
        Assert.True(Enemy("Skeleton").isStunned);
        Assert.Equal(0f, Agent("Skeleton").speed);
        // The stun effect is the Electro particle child on the skeleton itself.
        var electro = Go("Skeleton").transform.Find("Electro").GetComponent<ParticleSystem>();
        Assert.True(electro.isPlaying);
        Assert.True(Printed("Sound: Electrocuted") && Printed("Sound: HeavySwordImpactSound"));
        // The sweep takes 20 at once; by the end of the stun another 15 is gone, leaving 65.
        Assert.Equal(80, Enemy("Skeleton").health);
        Do("run 1");
        Assert.False(Active("ElectricSweep"));
        Assert.True(Go("Sword").activeSelf);
        Assert.Equal(1f, Activation.GlobalCooldownProperty);
        Do("run 1.5");
        Assert.False(Enemy("Skeleton").isStunned || electro.isPlaying);
        Assert.Equal(2f, Agent("Skeleton").speed);
        Assert.Equal(65, Enemy("Skeleton").health);
        Assert.True(At("Skeleton").x > -248);
        NoScriptErrors();
    }

    [Fact]
    public void TeleportLandsItsDistanceTowardTheAim()
    {
        Cast(6, -230, 150);
        Do("run 0.1");
        // Aimed at x -230, the player lands at x -242, short of the aim, and stays on the ground.
        Assert.Equal(new Vector3(-242, 0, 150), At("Player"));
        // The body renderer swaps to the TeleportDissolve material during the teleport and returns
        // to PlayerBody afterwards.
        Assert.Equal("TeleportDissolve", Go("Body").GetComponent<Renderer>().material.name);
        Do("run 2.5");
        Assert.False(Active("Teleport"));
        Assert.False(Player.isTeleporting);
        Assert.Equal("PlayerBody", Go("Body").GetComponent<Renderer>().material.name);
        NoScriptErrors();
    }

    [Fact]
    public void TeleportStaysWhenTheSpotIsBlockedAndAimedOffTheMapLandsOnTheNearestGround()
    {
        Place("Player", -262, 138);
        Cast(6, -262, 120);
        Do("run 2.5");
        // With the target spot blocked, the player stays exactly at the start point and the skill
        // still ends.
        Assert.Equal(new Vector3(-262, 0, 138), At("Player"));
        Assert.False(Active("Teleport"));
        Do("run 2");
        Place("Player", -250, 123);
        // Aimed at z 100 and cast with key Q from z 123, the player lands at (-250, 0, 150)
        // instead of at the aim.
        Do("mouse -250 100", "key Q", "run 0.1");
        Assert.Equal(new Vector3(-250, 0, 150), At("Player"));
        NoScriptErrors();
    }
}
