// The player: moving, stats and HUD, levelling, taking damage, death and game over, the camera.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Issue4Tests : GameTest
{
    /// <summary>
    /// Every test starts in GameScene, entered from the menu with Play.
    /// </summary>
    public Issue4Tests() => PlayFromMenu();

    static Vector3 Pos => Player.transform.position;
    static Animator Anim => Player.GetComponent<Animator>();
    // HP fills up from 1 for the first 9.6 s of the game.
    static void FullHp() => Do("run 9.7");
    /// <summary>
    /// Clones the named object one unit above the player, where its hit reaches the player.
    /// </summary>
    static void Hit(string prefab) => UnityEngine.Object.Instantiate(Go(prefab), Pos + Vector3.up, Quaternion.identity);

    [Fact]
    public void AClickOnTheGroundTurnsAndWalksThePlayerThereAndStopsNearIt()
    {
        // The player starts at x = -250, so reaching about -247.5 in 0.5 s is 2.5 units of
        // walking. The player faces +x toward the click.
        Do("click -245 150", "run 0.5");
        Assert.True(Player.isMoving);
        Assert.True(Anim.GetBool("isMoving") && !Anim.GetBool("isStanding"));
        Assert.True(Printed("Sound: Footstep1"));
        Assert.InRange(Pos.x, -247.8f, -247.2f);
        Assert.True(Player.transform.forward.x > 0.9f);
        Do("run 1");
        Assert.False(Player.isMoving);
        Assert.True(Anim.GetBool("isStanding"));
        Assert.True(Vector3.Distance(Pos, new Vector3(-245, 0, 150)) < 0.3f);
    }

    [Fact]
    public void NoWalkingWhileCastingOrTeleportingAndNotOffTheGround()
    {
        // The cast of skill 0 holds the player at x = -250. The teleport on Q moves the player to
        // z > 155 without changing x, and a click straight after it moves nothing.
        Equip(6, "Q");
        Cast(0, -250, 160);
        Do("click -245 150", "run 0.5");
        Assert.Equal(-250f, Pos.x, 2);
        Do("run 2", "mouse -250 160", "key Q", "run 0.1", "click -245 158", "run 0.5");
        Assert.Equal(-250f, Pos.x, 2);
        Assert.True(Pos.z > 155);
        // z = 400 is off the ground, so the click starts no walk.
        Do("run 2", "click -245 400", "run 0.5");
        Assert.False(Player.isMoving);
    }

    [Fact]
    public void AnObstacleStopsTheWalk()
    {
        // The rock stops the player north of z = 129.5, more than 2 units short of the click.
        Do("click -263 126", "run 6");
        Assert.False(Player.isMoving);
        Assert.True(Pos.z > 129.5f && Vector3.Distance(Pos, new Vector3(-263, 0, 126)) > 2f);
    }

    [Fact]
    public void HpFillsUpAndTheHudFollowsTheStats()
    {
        // HP fills from 1 to 240 at about 25 a second: 25 to 35 after one second.
        Assert.InRange(Stats.HP, 1, 5);
        Do("run 1");
        Assert.InRange(Stats.HP, 25, 35);
        FullHp();
        Assert.Equal(240, Stats.HP);
        Assert.True(Get<Image>("HpSlider").fillAmount > 0.9f);
        Assert.Equal("240/240", Get<TextMeshProUGUI>("HpText").text);
        Assert.Equal("240", Get<Text>("MaxHp").text);
        Assert.Equal("5", Get<Text>("Defense").text);
        Assert.Equal("1", Get<Text>("SkillMultiplier").text);

        // Setting Gold adds to it: 0 + 30 = 30, then 30 + (-10) = 20. The HUD counts toward the
        // new value over time.
        Stats.Gold = 30;
        Do("run 1");
        int counting = int.Parse(Get<TextMeshProUGUI>("GoldText").text);
        Assert.InRange(counting, 1, 29);
        Do("run 1.5");
        Assert.Equal("30", Get<TextMeshProUGUI>("GoldText").text);
        Stats.Gold = -10;
        Do("run 1.5");
        Assert.Equal("20", Get<TextMeshProUGUI>("GoldText").text);

        // The globe's texture has scrolled, and the breathing light's multiplier changes across 20
        // frames.
        Assert.True(Get<RawImage>("HealthGlobe").uvRect.x < 0);
        var light = Get<Animator>("BreathingLight");
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 20; i++) { Engine.Step(); seen.Add(light.GetFloat("multiplier")); }
        Assert.True(seen.Count > 1);
    }

    [Fact]
    public void ReachingMaxExpRaisesTheLevelAndCarriesTheRestOver()
    {
        FullHp();
        // The tutorial's skip gives 40 EXP and the skeleton's kill 10: level 1's max, 50, exactly.
        Do("key Space", "set Skeleton SkeletonAI.health 50");
        Cast(7, At("Skeleton").x, At("Skeleton").z);
        // Skill points are read before the kill so the level-up's +5 can be checked.
        var tree = Get<Skilltree>("SkillTreeCanvas");
        int points = tree.skillPoints;
        Do("run 0.1");
        // Level 2 starts at 0/40 EXP. MaxHP rises by 5 to 245, and HP is filled to match.
        Assert.Equal(2, Stats.Level);
        Assert.Equal("0/40", Get<TextMeshProUGUI>("ExpText").text);
        Assert.Equal(40f, Field<float>(Stats, "_maxExp"));
        Assert.Equal(245, Stats.MaxHP);
        Assert.Equal(245, Stats.HP);
        Assert.Equal(points + 5, tree.skillPoints);
        Assert.Equal("2", Get<TextMeshProUGUI>("LvlText").text);
        Assert.True(Get<ParticleSystem>("LevelUpEffect").isPlaying);
        Assert.True(Vector3.Distance(Go("LevelUpEffect").transform.position, Pos) < 1);
        Assert.True(Printed("Sound: LevelUp"));
    }

    [Fact]
    public void EnemyHitsKnownByTagHurtWithTheirSound()
    {
        FullHp();
        // Each hit is known by its object: BlueBall takes 15, CrabProjectile 12 and DarkExplosion
        // 30.
        Hit("BlueBall");
        Do("run 0.1");
        Assert.Equal(240 - 15, Stats.HP);
        Assert.True(Printed("Sound: GetsHitByMage"));
        Hit("CrabProjectile");
        Do("run 0.1");
        Assert.Equal(240 - 15 - 12, Stats.HP);
        Assert.True(Printed("Sound: CrabProjectileImpact"));
        Hit("DarkExplosion");
        Do("run 0.1");
        Assert.Equal(240 - 15 - 12 - 30, Stats.HP);
        Assert.True(Printed("Sound: DarkExplosionImpact"));
        NoScriptErrors();
    }

    [Fact]
    public void DefenseTakesOffItsShareAndBusyMovesTakeNoDamage()
    {
        FullHp();
        // Defense 10 takes 10 % off: 40 damage becomes 36.
        Do("set Player PlayerStats._defense 10");
        Stats.TakeDamage(40);
        Assert.Equal(240 - 36, Stats.HP);
        // Skill 4 is cast just before the BlueBall lands, so the hit takes no HP.
        Cast(4, -250, 160);
        Do("run 0.1");
        Hit("BlueBall");
        Do("run 0.1");
        Assert.Equal(240 - 36, Stats.HP);
    }

    [Fact]
    public void DamageAtExactlyTheHpLeftEndsTheGame()
    {
        FullHp();
        // Equips skill 7 into slot 1 and aims, so that after death the test can check the cast
        // does nothing.
        Do("key Tab", "press Skill7", "key Alpha1", "key Tab", "mouse -245 150");
        Stats.TakeDamage(Stats.HP);
        Do("run 0.1");
        Assert.True(GameManager.instance.playerIsDead && GameManager.gameIsOver);
        Assert.Equal(0, Stats.HP);
        Assert.True(Anim.GetBool("isDead"));
        Assert.False(SoundManager.instance.IsPlaying("AmbientForest"));
        Assert.True(Printed("Sound: PlayerDeath") && Printed("Sound: GameLost"));
        Assert.True(Go("PlayerHud/GameOver").activeSelf);
        // The dead player neither walks nor casts: x stays at -250, and the explosion stays
        // inactive.
        Do("click -245 150", "run 0.5", "key Alpha1");
        Assert.Equal(-250f, Pos.x, 2);
        Assert.False(Go("Explosion").activeSelf);
    }

    [Fact]
    public void RetryReloadsTheGameWithItsMusicAndMenuFadesTheThemeIn()
    {
        FullHp();
        Stats.TakeDamage(Stats.HP);
        // Retry loads GameScene a second time, with a live player and the forest ambience. A
        // second death, then Menu, goes back to MenuScene with the theme fading in.
        Do("run 0.1", "press Retry", "run 1.1");
        Assert.Equal(2, Count("Scene loaded: GameScene"));
        Assert.False(GameManager.instance.playerIsDead);
        Assert.True(SoundManager.instance.IsPlaying("AmbientForest"));
        Stats.TakeDamage(Stats.HP);
        Do("run 0.1", "press Menu", "run 0.1");
        Assert.Equal("MenuScene", Engine.ActiveScene);
        Assert.True(SoundManager.instance.IsPlaying("MenuTheme"));
        Field<UnityEngine.Audio.AudioMixer>(SoundManager.instance, "audioMixer").GetFloat("MenuMusic", out var early);
        Do("run 3");
        Field<UnityEngine.Audio.AudioMixer>(SoundManager.instance, "audioMixer").GetFloat("MenuMusic", out var later);
        Assert.True(later > early);
    }

    [Fact]
    public void TheCameraFollowsThePlayer()
    {
        // The camera keeps the same offset from the player after a 3 s walk.
        var offset = Camera.main.transform.position - Pos;
        Do("click -240 140", "run 3");
        Assert.Equal(Pos + offset, Camera.main.transform.position);
    }
}
