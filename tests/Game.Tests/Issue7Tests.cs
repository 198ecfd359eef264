// Skills, part 1: the spells cast at the mouse, each unlocked, equipped and cast as a player does.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// Casts each skill as a player would, then checks where its effect appears, how much it hurts or
/// heals and when it ends. The constructor lets the scene run 1 s and grants 20 skill points. Still
/// pins an enemy by zeroing its agent speed and setting its health directly, so damage reads
/// straight off health. Multiplier sets the player's skill damage multiplier. The player's Animator
/// flags and skillSelected show how long a cast holds the player.
/// </summary>
public class Issue7Tests : GameTest
{
    public Issue7Tests() : base("GameScene") => Do("run 1", "set SkillTreeCanvas Skilltree.skillPoints 20");

    /// <summary>Puts an enemy at (x, z), standing still, with plenty of health.</summary>
    static EnemyAI Still(string name, float x, float z, float health = 1000)
    {
        // Speed 0 keeps the agent from walking, so positions stay where they are set.
        Do($"set {name} NavMeshAgent.speed 0", $"set {name} Transform.position {x},0,{z}");
        var ai = Get<EnemyAI>(name);
        ai.health = health;
        return ai;
    }

    static void Multiplier(float m) => Do("set Player PlayerStats._skillDmgMultiplier " + m);
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    static Animator Anim => Player.GetComponent<Animator>();
    /// <summary>
    /// Finds the named entry in the sound manager's private sounds list; First throws if no entry
    /// has that name.
    /// </summary>
    static bool Sounding(string name) => Field<Sound[]>(SoundManager.instance, "sounds").First(s => s.name == name).source.isPlaying;

    [Fact]
    public void CrystalRainFallsOnTheTargetHoldsThePlayerAndItsSpheresWearDownASkeleton()
    {
        var skeleton = Still("Skeleton", -205, 140);
        Multiplier(2);
        Cast(0, -205, 140);
        // The effect spawns 5 units above the aimed point.
        Near(new Vector3(-205, 5, 140), Go("CrystalRainEffect").transform.position);
        Assert.True(Anim.GetBool("isUsingCrystalRain") && Player.skillSelected);
        var sphere = Go("DamageSphere");
        Do("run 0.5");
        float before = skeleton.health, scale = sphere.transform.localScale.x;
        Do("run 1");
        // Before 1.8 s only the feet script (2 each 24th of a second) hurts.
        float older = before - skeleton.health;
        // 24 ticks of 2 in that second give 48, hence the 46–50 band.
        Assert.InRange(older, 46, 50);
        Assert.False(sphere.GetComponent<Collider>().enabled);
        Do("run 0.6");
        // From 1.8 s the sphere's collider is on and the sphere grows, and the player has been
        // released.
        Assert.True(sphere.GetComponent<Collider>().enabled);
        Assert.True(sphere.transform.localScale.x > scale);
        Assert.False(Anim.GetBool("isUsingCrystalRain") || Player.skillSelected);
        before = skeleton.health;
        Do("run 1");
        // The growing sphere adds damage × multiplier = 2 a physics step.
        Assert.InRange(before - skeleton.health - older, 96, 104);
        Do("run 4");
        // By 7.1 s the collider is off again; the rain object itself goes inactive before 10.1 s.
        Assert.False(sphere.GetComponent<Collider>().enabled);
        Assert.True(Go("CrystalRain").activeSelf);
        Do("run 3");
        Assert.False(Go("CrystalRain").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void TheHomingMissileFindsTheCrabAndTakes25()
    {
        Still("Crab", -244, 150, 100);
        var crab = Get<CrabEnemy>("Crab");
        // The aim point is far from the crab, yet the missile locks onto it.
        Cast(1, -218, 100);
        Do("run 0.1");
        var missile = Go("Homing");
        Assert.Equal(crab.gameObject, Field<GameObject>(missile.GetComponent<Homing>(), "Target"));
        Assert.Equal(10f, missile.GetComponent<Rigidbody>().velocity.magnitude, 1);
        for (int i = 0; i < 30 && crab.crabHealth == 100; i++) Do("run 0.1");
        Assert.Equal(75, crab.crabHealth);
        // The missile takes 25 from crabHealth, while EnemyAI.health stays at 100.
        Assert.Equal(100f, crab.GetComponent<EnemyAI>().health);
        NoScriptErrors();
    }

    [Fact]
    public void TheFireWallFliesAtTheMouseBurnsWhatItPassesAndEndsWithItsSound()
    {
        var skeleton = Still("Skeleton", -240, 150);
        Cast(2, -240, 150);
        Assert.True(Player.transform.forward.x > 0.99f);
        Near(new Vector3(8, 0, 0), Go("FireWall").GetComponent<Rigidbody>().velocity);
        Do("run 1.5");
        // Burn damage comes in steps of 2, so the amount lost stays even.
        Assert.True(skeleton.health < 1000 && skeleton.health % 2 == 0);
        Assert.True(Player.skillSelected);
        Do("run 1");
        Assert.False(Player.skillSelected || Anim.GetBool("isUsingFireWall"));
        Assert.True(Sounding("FireWall"));
        Do("run 0.6");
        // By 3.1 s the wall is inactive, silent, and back at the player's position.
        Assert.False(Go("FireWall").activeSelf);
        Assert.False(Sounding("FireWall"));
        Near(Player.transform.position, Go("FireWall").transform.position);
        NoScriptErrors();
    }

    [Fact]
    public void TheFlameThrowerBurnsInFrontWhileTheGlobalCooldownIsRaised()
    {
        var skeleton = Still("Skeleton", -247, 150);
        var activation = Get<SkillActivation>("SkillActivation");
        Cast(3, -247, 150);
        Assert.True(Player.transform.forward.x > 0.99f);
        // The global cooldown reads 4 while the flame burns and falls back to 1 once it ends.
        Assert.Equal(4f, activation.GlobalCooldownProperty);
        Do("run 1");
        Assert.InRange(1000 - skeleton.health, 48, 52);
        Do("run 3.1");
        Assert.False(Go("FlameThrower").activeSelf);
        Assert.Equal(1f, activation.GlobalCooldownProperty);
        float health = skeleton.health;
        Do("run 0.5");
        Assert.Equal(health, skeleton.health);
        NoScriptErrors();
    }

    [Fact]
    public void TheExplosionHitsEachEnemyInRangeOnce()
    {
        var skeleton = Still("Skeleton", -205, 140);
        var crab = Still("Crab", -207, 140, 100);
        var gladiator = Still("Gladiator", -205, 142, 120);
        var rhino = Still("Rhino", -205, 165, 100);
        Cast(7, -206, 140);
        Near(new Vector3(-206, 5, 140), Go("ExplosionEffect").transform.position);
        Assert.True(Printed("Sound: Explosion"));
        Do("run 0.1");
        // Skeleton and gladiator each lose 50, and the crab loses 50 health and 25 crabHealth,
        // each hit counted once. The rhino, 25 units away, is untouched.
        Assert.Equal(950f, skeleton.health);
        Assert.Equal(70f, gladiator.health);
        Assert.Equal(50f, crab.health);
        Assert.Equal(75, crab.GetComponent<CrabEnemy>().crabHealth);
        Assert.Equal(100f, rhino.health);
        Do("run 1");
        Assert.False(Go("Explosion").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void TheLaserBeamTurnsAtThePointAndStopsHurtingAfter20HitsUntilTheTimerResets()
    {
        var skeleton = Still("Skeleton", -240, 150);
        Cast(15, -240, 150);
        var beam = Go("LaserBeam").transform;
        Near(new Vector3(-240, 1, 150), beam.position);
        var turn = beam.rotation;
        Do("run 0.6");
        Assert.NotEqual(turn, beam.rotation);
        Assert.True(skeleton.timerOn && Player.skillSelected);
        // 21 hits of 1 each: 1000 - 21 = 979, with dmgCount at 21.
        Assert.Equal(21, skeleton.dmgCount);
        Assert.Equal(979f, skeleton.health);
        Do("run 1");
        // While timerOn is set, the beam adds no damage; by 2.5 s the timer clears and damage
        // resumes.
        Assert.Equal(979f, skeleton.health);
        Assert.False(Player.skillSelected);
        Do("run 0.9");
        Assert.False(skeleton.timerOn);
        Assert.True(skeleton.health < 979);
        NoScriptErrors();
    }

    [Fact]
    public void IceRainFallsAtThePointAndHoldsThePlayer()
    {
        var skeleton = Still("Skeleton", -240, 150);
        Multiplier(2);
        Cast(16, -240, 150);
        // Unlike crystal rain, the ice rain spawns at ground level on the aimed point.
        Near(new Vector3(-240, 0, 150), Go("IceRain").transform.position);
        Do("run 0.5");
        // With multiplier 2 the skeleton loses 100 within 0.5 s.
        Assert.Equal(900f, skeleton.health);
        Assert.True(Player.skillSelected && Anim.GetBool("isThunder"));
        Do("run 1.1");
        Assert.False(Player.skillSelected || Anim.GetBool("isThunder"));
        Do("run 1.5");
        Assert.False(Go("IceRain").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void TheWhirlwindPushesAwayWhatItTouchesWhichThenStandsStill()
    {
        var skeleton = Still("Skeleton", -244, 150);
        var body = skeleton.GetComponent<Rigidbody>();
        Cast(17, -240, 150);
        // The whirlwind starts at x -249, height 1, and moves along +x at 6.
        Near(new Vector3(-249, 1, 150), Go("Whirlwind").transform.position);
        Near(new Vector3(6, 0, 0), Go("Whirlwind").GetComponent<Rigidbody>().velocity);
        Do("run 0.7");
        Assert.Equal(995f, skeleton.health);
        Assert.True(skeleton.transform.position.x > -243);
        // After the push the skeleton's rigidbody is kinematic with zero velocity, so it stays put
        // the next frame.
        Assert.True(body.isKinematic && body.velocity == Vector3.zero);
        var at = skeleton.transform.position;
        Do("run 0.1");
        Assert.Equal(at, skeleton.transform.position);
        NoScriptErrors();
    }

    [Fact]
    public void TheSlowingFieldSlowsWhoEntersUntilTheyLeaveAndTurnsSolidAtItsEnd()
    {
        // Speed is not zeroed here, so the agent's 3.5 can be seen returning once the skeleton
        // leaves the field.
        Do("set Skeleton Transform.position -246,0,150");
        var skeleton = Get<EnemyAI>("Skeleton");
        skeleton.health = 1000;
        Cast(18, -240, 150);
        Do("run 0.1");
        Near(Player.transform.position, Go("Slowing").transform.position);
        Assert.Equal(998f, skeleton.health);
        Assert.Equal(1f, skeleton.GetComponent<NavMeshAgent>().speed);
        Do("set Skeleton Transform.position -230,0,150", "run 0.1");
        Assert.Equal(3.5f, skeleton.GetComponent<NavMeshAgent>().speed);
        Assert.True(Go("Slowing").GetComponent<Collider>().isTrigger);
        Do("run 3.4");
        // By 3.6 s the collider is no longer a trigger and turns solid.
        Assert.False(Go("Slowing").GetComponent<Collider>().isTrigger);
        NoScriptErrors();
    }

    [Fact]
    public void HealingRaisesHpEachSecondInTheCircleButNotAboveMaxNorOutside()
    {
        Do("set Player PlayerStats._hp 240", "run 0.1", "set Player PlayerStats._hp 100");
        Multiplier(2);
        Cast(19, -240, 150);
        Do("run 1.1");
        // After 1.1 s HP has risen from 100 to 124.
        Assert.Equal(124, Stats.HP);
        Do("set Player PlayerStats._hp 230", "run 1");
        // From 230, healing stops at the 240 maximum.
        Assert.Equal(240, Stats.HP);
        // The aimed point lies outside the circle, so standing there heals nothing.
        Do("set Player PlayerStats._hp 100", "set Player Transform.position -240,0,150", "run 1");
        Assert.Equal(100, Stats.HP);
        NoScriptErrors();
    }

    [Fact]
    public void InvisibilityHidesThePlayerFromEnemiesForItsLifetime()
    {
        var skeleton = Still("Skeleton", -243, 151);
        var body = Go("Player/Body").GetComponent<Renderer>();
        Do("click -243 150", "run 0.1");
        Cast(20, -243, 150);
        Assert.True(Player.isInvisible && Anim.GetBool("IsSneaking"));
        Assert.Equal("Invisible", body.material.name);
        Assert.False(Go("WeaponHolder").activeSelf || Go("Player/Aura").activeSelf);
        Do("run 0.5");
        Assert.True(body.material.GetFloat(Shader.PropertyToID("_cutoff")) > 0.3f);
        Do("run 2");
        Assert.True(Vector3.Distance(Player.transform.position, skeleton.transform.position) < 1.5f);
        // He is within 1.5 units of the skeleton, yet it has not attacked while he is invisible.
        Assert.False(skeleton.alreadyAttacked);
        Do("run 2.7");
        Assert.False(Player.isInvisible);
        Assert.Equal("PlayerBody", body.material.name);
        Assert.True(Go("WeaponHolder").activeSelf && Go("Player/Aura").activeSelf);
        // At 5.3 s he is visible again with body, weapon and aura restored, and the skeleton has
        // now attacked.
        Assert.True(skeleton.alreadyAttacked);
        NoScriptErrors();
    }

    [Fact]
    public void AimedWhereNothingIsHitTheExplosionAndTheRainPlayOutHarmlessly()
    {
        var skeleton = Still("Skeleton", -205, 140);
        // Equips skill 0 into slot 1 for the later Alpha2 cast.
        Do("key Tab", "press Skill0", "key Alpha2", "key Tab");
        Cast(7, -218, 100);
        Do("run 1.1");
        Assert.False(Go("Explosion").activeSelf);
        // Crystal rain cast at the same empty point plays out within 10.1 s, releases the player
        // and leaves the skeleton at full health.
        Do("key Alpha2", "run 10.1");
        Assert.False(Go("CrystalRain").activeSelf);
        Assert.False(Player.skillSelected);
        Assert.Equal(1000f, skeleton.health);
        NoScriptErrors();
    }
}
