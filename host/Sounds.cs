// Every sound the scripts name, each a blank clip placeholder with a length, for the SoundManager.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

public static class Sounds
{
    /// <summary>
    /// These names are handed to SoundManager as ambientLoopTitle. Each also appears in All with
    /// length 20, which puts it in the music group, though none of them is set to loop.
    /// </summary>
    public static readonly string[] Ambient = { "AmbientForest", "AmbientCave", "AmbientRuins" };

    // Sounds of the UI and menus keep playing while the game (and its listener) is paused.
    static readonly string[] Ui =
    {
        "ButtonClick", "MenuTheme", "SkillBlocked", "SkillEquip", "SkillSelect", "SkillTreeReset", "SkillUnSelect", "SkillUnlock",
        "SkilltreeClose", "SkilltreeOpen", "InventoryOn", "InventoryOff", "ShopAmbient", "BuySound", "BuyNPC", "Excellent", "NoMoney"
    };

    /// <summary>
    /// The length becomes the placeholder clip's length and also picks the group: 20 or more goes
    /// to music. MenuTheme (90), BossTheme (60), ShopAmbient (20) and the three ambients go to
    /// music; every other sound, such as LaserBeam (3), goes to sfx.
    /// </summary>
    static readonly (string name, float length)[] All =
    {
        ("BossAttackImpact1", 1), ("BossDying", 3), ("BossHealComplete", 2), ("BossSwing1", 1), ("BossSwing2", 1), ("BossSwing3", 1),
        ("BossTheme", 60), ("ButtonClick", 0.2f), ("BuyNPC", 1.5f), ("BuySound", 0.5f), ("CrabProjectileImpact", 0.5f), ("CrystalRain", 3),
        ("Customer", 2), ("DamageCapScream", 2), ("DarkExplosion", 1.5f), ("DarkExplosionImpact", 0.5f), ("DarkExplosionLocation", 1),
        ("Dash", 1), ("DodgeRoll", 0.8f), ("EarthShatter", 1.5f), ("Electrocuted", 1), ("Excellent", 1), ("Explosion", 1.5f),
        ("FinalExplosion", 3), ("FireBallImpact", 0.5f), ("FireWall", 4), ("Fireworks", 1), ("FlameThrower", 4), ("FlyingKick", 0.5f),
        ("Footstep1", 0.4f), ("GameLost", 4), ("GameWon", 6), ("GetsHitByMage", 0.5f), ("GetsHitByRhinoClaws", 0.5f),
        ("GetsHitByRhinoJump", 0.5f), ("GetsHitBySkeleton", 0.5f), ("GladiShieldImpact", 0.5f), ("Healing", 2), ("HealingEffect", 2),
        ("HeavySwordImpactSound", 0.5f), ("HurricaneKick", 0.5f), ("IceRain", 2), ("IceSphereCast", 1), ("IceSphereImpact", 0.3f),
        ("InventoryOff", 0.3f), ("InventoryOn", 0.3f), ("Invisibility", 1.5f), ("JumpSmashCast", 2), ("JumpSmashFinish", 1),
        ("JumpSmashHit", 0.5f), ("LaserBeam", 3), ("LaserImpact", 0.2f), ("LevelUp", 2), ("MenuTheme", 90), ("NoMoney", 0.5f),
        ("Phase2Scream", 2), ("PlayerDeath", 2), ("PoisonCloud", 1.5f), ("PoisonCloud2", 1.5f), ("PoisonShotImpact", 0.5f),
        ("SecretDoor", 3), ("ShopAmbient", 20), ("ShopEntry", 1.5f), ("ShopExit", 1.5f), ("SkeletonSwing", 0.5f),
        ("SkillBlocked", 0.3f), ("SkillEquip", 0.3f), ("SkillSelect", 0.3f), ("SkillTreeReset", 0.5f), ("SkillUnSelect", 0.3f),
        ("SkillUnlock", 0.5f), ("SkilltreeClose", 0.4f), ("SkilltreeOpen", 0.4f), ("Slowing", 2), ("StepDone", 0.5f),
        ("SurroundedByIdiots", 3), ("Teleport", 1), ("Whilwind", 2),
        ("AmbientForest", 20), ("AmbientCave", 20), ("AmbientRuins", 20),
    };

    /// <summary>
    /// The mixer is cached across scene builds and replaced only when Mixer is asked for a fresh
    /// one.
    /// </summary>
    static AudioMixer mixer;

    /// <summary>The game's one mixer asset, shared by both scenes; a new start of the game makes it anew.</summary>
    public static AudioMixer Mixer(bool fresh = false)
    {
        if (mixer != null && !fresh) return mixer;
        mixer = new AudioMixer { name = "MasterMixer" };
        // Only a newly made mixer gets these values; a cached one keeps whatever has been set
        // since.
        foreach (var p in new[] { "MusicVolume", "SfxVolume", "MenuMusic", "GameMusicVolume" }) mixer.SetFloat(p, 0);
        return mixer;
    }

    public static SoundManager Add(GameObject go, AudioMixer mixer)
    {
        // Two new groups are made on each call, so the two scenes' SoundManagers get separate
        // Music and Sfx group objects.
        var music = new AudioMixerGroup { name = "Music" };
        var sfx = new AudioMixerGroup { name = "Sfx" };
        // One Sound is made per entry of All, in that order. Only MenuTheme, BossTheme and
        // ShopAmbient loop, and ignoreListenerPause is true for the names in Ui, ShopAmbient among
        // them.
        var sounds = All.Select(s => new Sound
        {
            name = s.name, clip = Kit.Clip(s.name, s.length), volume = 1, pitch = 1,
            loop = s.name == "MenuTheme" || s.name == "BossTheme" || s.name == "ShopAmbient",
            ignoreListenerPause = Ui.Contains(s.name),
            mixerGroup = s.length >= 20 ? music : sfx,
        }).ToArray();
        // The ambient names go in as a list of their own, beside the sounds that carry them.
        return Kit.Add<SoundManager>(go, ("sounds", sounds), ("audioMixer", mixer), ("ambientLoopTitle", Ambient));
    }
}
