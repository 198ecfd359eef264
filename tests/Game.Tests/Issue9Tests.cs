// Issue 9: the boss arena, the boss fight and winning the game, through the host's GameScene.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the boss arena and the boss fight in GameScene by sending key, click, mouse and set
/// commands and stepping time. EnterArena wakes the boss and places the player. RunUntil steps in
/// 0.02 s frames until a condition holds or a time limit passes. HitBy builds on RunUntil to
/// measure the damage that arrives with a given impact sound. The tests cover the wake-up
/// cinematic, the boss's attacks and movement, its single heal and phase 2, and its death ending in
/// a won game.
/// </summary>
public class Issue9Tests : GameTest
{
    public Issue9Tests() : base("GameScene") { }

    /// <summary>
    /// Printed text the tests look for to tell whether skill 0 was actually cast.
    /// </summary>
    const string Fired = "Der 0. Skill wurde abgefeuert.";
    static GameObject BossGo => Go("InfernalisBoss");
    static WizardBossAi Boss => BossGo.GetComponent<WizardBossAi>();
    static Animator Skin => Get<Animator>("InfernalisSkin");
    static Vector3 BossAt => BossGo.transform.position;

    /// <summary>
    /// Formats a point as "x,0,z" for set commands, with the invariant culture so the decimal
    /// separator is always a dot; (-286.5, 3, 208) becomes "-286.5,0,208".
    /// </summary>
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0},0,{1}", p.x, p.z);

    // Crystal rain unlocked and put on slot 1, as a player does it in the skill tree.
    static void EquipSkill0() => Do("key Tab", "press Skill0", "key Alpha1", "key Tab");

    // Full health, a step into the trigger (the boss wakes), then the player stands at the given point.
    static void EnterArena(string at)
    {
        Do("run 0.1", "set Player PlayerStats._hp 240", "set Player Transform.position -270,0,185", "run 0.1", "set Player Transform.position " + at);
    }

    /// <summary>
    /// Checks the condition before each 0.02 s step, so nothing runs if it already holds; a limit
    /// of 1 allows about 50 steps before the assertion fails.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; !done(); t += 0.02f)
        {
            Assert.True(t < seconds, "still waiting after " + seconds + " s");
            Do("run 0.02");
        }
    }

    // Plays frame by frame until the sound starts; returns the health the player lost in that frame.
    static int HitBy(string sound, float seconds)
    {
        // hp is refreshed on every frame before the sound count rises, so it holds the health from
        // the frame just before the impact; 240 before and 225 after returns 15.
        int hp = Stats.HP, count = Count("Sound: " + sound);
        RunUntil(() =>
        {
            if (Count("Sound: " + sound) > count) return true;
            hp = Stats.HP;
            return false;
        }, seconds);
        return hp - Stats.HP;
    }

    [Fact]
    public void WalkingIntoTheTriggerWakesTheBossOnceAndRunsItsCinematic()
    {
        EquipSkill0();
        Assert.False(BossGo.activeSelf);
        Assert.False(Go("BossHealthBar").activeSelf);
        Do("click -275 192");
        // The click walks the player into the trigger; up to 8 s are allowed for the boss to
        // appear.
        RunUntil(() => BossGo.activeSelf, 8);

        var sounds = Field<Sound[]>(SoundManager.instance, "sounds");
        // Only BossTheme is playing once the boss wakes.
        Assert.Equal(new[] { "BossTheme" }, sounds.Where(s => s.source.isPlaying).Select(s => s.name));
        Assert.True(Go("BossHealthBar").activeSelf);
        Assert.True(CameraController.bossCinematicSceneEnabled);
        Do("run 0.1");
        Assert.Null(Go("BossActivation"));
        var stands = Player.transform.position;
        // During the cinematic, the skill key and the click are both ignored: nothing fires, the
        // player stays in place and taunts.
        Do("mouse -270 180", "key Alpha1", "click -260 160", "run 1");
        Assert.False(Printed(Fired));
        Assert.True(Vector3.Distance(stands, Player.transform.position) < 0.01f);
        Assert.True(Player.GetComponent<Animator>().GetBool("isTaunting"));
        var camera = Camera.main.transform.position;
        // During the cinematic the camera sits over the boss in x and z.
        Assert.True(Math.Abs(camera.x - BossAt.x) < 0.01f && Math.Abs(camera.z - BossAt.z) < 0.01f);

        Do("run 4");
        Assert.False(CameraController.bossCinematicSceneEnabled);
        camera = Camera.main.transform.position;
        // After 4 more seconds the cinematic is off and the camera is back over the player.
        Assert.True(Math.Abs(camera.x - stands.x) < 0.01f && Math.Abs(camera.z - stands.z) < 0.01f);
        Do("click -262 165", "run 1.5");
        Assert.True(Vector3.Distance(stands, Player.transform.position) > 1);
        Do("mouse -270 180", "key Alpha1");
        Assert.True(Printed(Fired));
        Assert.Equal(1, Count("Sound: BossTheme"));
        NoScriptErrors();
    }

    [Fact]
    public void OnlyThePlayerWakesTheBoss()
    {
        // A skeleton placed on the trigger spot does not wake the boss.
        Do("set Skeleton Transform.position -270,0,185", "run 0.5");
        Assert.False(BossGo.activeSelf);
        Assert.NotNull(Go("BossActivation"));
        Assert.False(Printed("Sound: BossTheme"));
        NoScriptErrors();
    }

    [Fact]
    public void TheBossFollowsFacingThePlayerAndShootsPoisonInSpellRange()
    {
        EnterArena("-286,0,212");
        Do("run 1");
        // After one second the boss has moved past z 202.5 toward the player.
        Assert.True(BossAt.z > 202.5f);
        Assert.Equal("move_forward_fast", Skin.playedState);
        var toPlayer = Player.transform.position - BossAt;
        toPlayer.y = 0;
        // A dot product above 0.99 means the boss faces within about 8 degrees of the flat
        // direction to the player.
        Assert.True(Vector3.Dot(BossGo.transform.forward, toPlayer.normalized) > 0.99f);
        Assert.Equal(Boss.poisonShotAttackDamage, HitBy("PoisonShotImpact", 4));
        Assert.True(Printed("Sound: BossSwing2"));
        NoScriptErrors();
    }

    [Fact]
    public void InAttackRangeTheBossSwingsItsDamageSphereBriefly()
    {
        // From this closer spot the player is in attack range, so the boss swings instead of
        // shooting.
        EnterArena("-286,0,203");
        Do("run 0.1");
        Assert.Equal("attack_short_001", Skin.playedState);
        Assert.False(Go("Attack001Sphere1").activeSelf);
        Assert.Equal(Boss.attackDamage, HitBy("BossAttackImpact1", 1.5f));
        Assert.True(Go("Attack001Sphere1").activeSelf);
        Do("run 0.3");
        // The damage sphere is on during the hit and off again 0.3 s later.
        Assert.False(Go("Attack001Sphere1").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void UnderItsDamageCapTheBossHealsOnceThenExplosionsAndFireballsHurt()
    {
        EnterArena("-300,0,200");
        // Dropping the boss to 350 health sets off the damage-cap scream and the heal.
        Do("run 2", "set InfernalisBoss WizardBossAi.health 350", "run 0.1");
        Assert.True(Printed("Sound: DamageCapScream"));
        Assert.Equal("damage_001", Skin.playedState);
        RunUntil(() => Printed("Sound: HealingEffect"), 8);
        Assert.True(Vector3.Distance(BossAt, Go("BossHealLocation").transform.position) < 0.1f);
        Assert.True(Go("HealEffect").activeSelf);
        int poisonShots = Count("Sound: BossSwing2");
        RunUntil(() => Printed("Sound: BossHealComplete"), 5.5f);
        // The heal ends with the boss at 650 health.
        Assert.Equal(650, Boss.health);
        Assert.False(Go("HealEffect").activeSelf);
        Do("run 0.02");
        Assert.True(Printed("Sound: Phase2Scream"));
        Assert.NotNull(Go("Phase2Fire(Clone)"));

        // A marker shows where the dark explosion falls; standing there hurts.
        RunUntil(() => Go("DarkExplosionMarker(Clone)") != null, 1);
        var spot = Go("DarkExplosionMarker(Clone)").transform.position;
        // The marker falls within x -296 to -276 and z 177 to 217.
        Assert.InRange(spot.x, -296, -276);
        Assert.InRange(spot.z, 177, 217);
        Do("set Player Transform.position " + At(spot));
        Assert.Equal(Go("DarkExplosion").GetComponent<DarkExplosionController>().explosionDamage, HitBy("DarkExplosionImpact", 1.2f));

        // Fireballs instead of poison, hurting by the boss's fireball damage.
        Do("set Player Transform.position " + At(BossAt + new Vector3(0, 0, -10)));
        Assert.Equal(Boss.fireBallAttackDamage, HitBy("FireBallImpact", 6));
        Assert.Equal(poisonShots, Count("Sound: BossSwing2"));

        Do("set InfernalisBoss WizardBossAi.health 300", "run 1");
        // Dropping health again to 300 does not repeat the scream, and canHeal stays false.
        Assert.Equal(1, Count("Sound: DamageCapScream"));
        Assert.False(Boss.canHeal);
        NoScriptErrors();
    }

    [Fact]
    public void JumpSmashFreezesTheBossAndStunnedItPlaysGotStunned()
    {
        EnterArena("-286,0,212");
        // 5.2 s is more than the wake-up cinematic lasted in the first test, so the player can act
        // by then.
        Do("run 5.2");
        Equip(14, "Alpha2");
        Cast(10, -286, 208);
        Do("run 0.3");
        var frozen = BossAt;
        Do("run 1");
        // The boss does not move for one second after the smash, then moves more than 0.5 after
        // 3.5 s more.
        Assert.True(Vector3.Distance(frozen, BossAt) < 0.01f);
        Do("run 3.5");
        Assert.True(Vector3.Distance(frozen, BossAt) > 0.5f);

        // Puts the player 2 units north of the boss, aims at the boss with invariant formatting
        // and casts the skill on Alpha2.
        Do("set Player Transform.position " + At(BossAt + new Vector3(0, 0, 2)), FormattableString.Invariant($"mouse {BossAt.x} {BossAt.z}"), "key Alpha2", "run 0.7");
        var electro = Get<ParticleSystem>("InfernalisBoss/Electro");
        Assert.Equal("gotstunned", Skin.playedState);
        Assert.True(electro.isPlaying);
        Assert.True(Printed("Sound: Electrocuted"));
        var stunned = BossAt;
        Do("run 0.5");
        // A stunned boss does not move, and 1.5 s later the stun and its effect are over.
        Assert.True(Vector3.Distance(stunned, BossAt) < 0.01f);
        Do("run 1.5");
        Assert.False(Boss.isStunned);
        Assert.False(electro.isPlaying);
        NoScriptErrors();
    }

    [Fact]
    public void AtZeroHealthTheBossDiesAndTheGameIsWon()
    {
        EquipSkill0();
        EnterArena("-286,0,212");
        Do("run 5.2");
        Blast(BossAt, "Alpha2");
        Assert.Equal("dead", Skin.playedState);
        Assert.True(Printed("Sound: BossDying"));
        Assert.False(Go("Phase2Aura").activeSelf);
        Assert.True(GameManager.instance.bossIsDead && GameManager.gameIsWon);
        Assert.False(SoundManager.instance.IsPlaying("BossTheme"));
        Assert.True(SoundManager.instance.IsPlaying("GameWon"));
        Assert.True(Player.GetComponent<Animator>().GetBool("GameIsWon"));
        Assert.True(Go("PlayerHud/GameWon").activeSelf);
        // Credits stay hidden until the GameWon sound ends.
        Assert.False(Go("CreditsCanvas").activeSelf);
        Do("mouse -286 205", "key Alpha1");
        // Once the game is won, the skill key no longer fires.
        Assert.False(Printed(Fired));
        // Waits up to 6.5 s for GameWon to stop; credits show one frame later, and the sound has
        // played only once.
        RunUntil(() => !SoundManager.instance.IsPlaying("GameWon"), 6.5f);
        Do("run 0.02");
        Assert.True(Go("CreditsCanvas").activeSelf);
        Assert.Equal(1, Count("Sound: GameWon"));
        NoScriptErrors();
    }

    [Fact]
    public void ABossDyingWhileItHealsGetsNoHealAndNoPhase2()
    {
        EnterArena("-300,0,200");
        Do("set InfernalisBoss WizardBossAi.health 350");
        // The boss is killed while the heal is running.
        RunUntil(() => Printed("Sound: HealingEffect"), 8);
        Blast(BossAt);
        Do("run 5.4");
        Assert.True(GameManager.gameIsWon);
        Assert.False(Go("HealEffect").activeSelf);
        Assert.False(Printed("Sound: BossHealComplete"));
        Assert.Equal(0, Boss.health);
        // After dying mid-heal the boss gets no heal, stays at 0 health and never enters phase 2.
        Assert.False(Boss.phase2Active);
        NoScriptErrors();
    }
}
