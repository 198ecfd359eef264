// GameScene's skills: one object a skill, in SkillActivation's array (8 the poison cloud; 4, 5, 6 and 13 the
// moves of the Q slot), each with the children, particles, colliders and values its script looks up.
using UnityEngine;
using static Kit;

public static partial class GameScene
{
    public static readonly string[] SkillNames =
    {
        "CrystalRain", "Homing", "FireWall", "FlameThrower", "Dodge", "Dash", "Teleport", "Explosion", "PoisonCloud", "IceSphere",
        "JumpSmash", "HurricaneKick", "EarthShatter", "FlyingKick", "ElectricSweep", "LaserBeam", "IceRain", "Whirlwind", "Slowing",
        "Healing", "Invisibility"
    };
    static readonly float[] cooldowns = { 10, 5, 6, 8, 2, 3, 4, 5, 10, 10, 12, 6, 6, 4, 6, 6, 6, 5, 8, 10, 15 };

    static partial void Skills()
    {
        var root = Obj("Skills");
        var skills = new GameObject[SkillCount];
        var p = player.transform;
        GameObject Skill(int id, Transform parent = null, Vector3? at = null) =>
            skills[id] = Obj(SkillNames[id], parent ?? root.transform, at ?? Vector3.zero);

        // 0 Crystal Rain: the effect over the target holds the growing damage sphere, which hurts any enemy.
        var rain = Skill(0);
        var effect = Obj("CrystalRainEffect", rain.transform, new Vector3(0, 5, 0), "Crystall Rain");
        Box(effect, new Vector3(8, 10, 8), new Vector3(0, -4.5f, 0), true);
        Particles(effect, 10, 0.1f, true);
        var sphere = Obj("DamageSphere", effect.transform, new Vector3(0, -4, 0));
        Sphere(sphere, 0.5f, true, default, false);
        Add<CrystalRain>(sphere, ("damage", 1));

        // 1 Homing missile (tag Skill, which crabs feel).
        var missile = Skill(1, null, Start + new Vector3(0, 1, 0));
        missile.tag = "Skill";
        Sphere(missile, 0.5f, true);
        Add<Homing>(missile, ("turnSpeed", 10f), ("flySpeed", 10f), ("Rgb", Body(missile, false)));

        // 2 Fire Wall: the wall itself flies and burns.
        var wall = Skill(2);
        Body(wall, false);
        Particles(wall, 3, 1.5f, true);
        Add<FireWallSpell>(wall, ("spellPrefab", wall), ("throwForce", 8f), ("damage", 2), ("lifeTimeTimer", 3f), ("player", player));

        // 3 Flame Thrower, in front of the player.
        var flames = Skill(3, p, new Vector3(0, 1, 2));
        Particles(flames, 4, 2f, true);
        Add<FlameThrower>(flames, ("spellPrefab", flames), ("damage", 1), ("lifeTimeTimer", 4f), ("player", player));

        // 4 Dodge, 5 Dash, 6 Teleport: the moves.
        Add<DodgeSkill>(Skill(4), ("dodgeDuration", 0.5f), ("dodgeSpeed", 50f));
        var dash = Skill(5, p);
        Particles(dash, 0.5f, 0.5f, false, false);
        Add<DashSkill>(dash, ("dashDuration", 0.5f), ("dashSpeed", 200f));
        var teleport = Skill(6);
        Particles(Obj("TeleportEffect", teleport.transform), 1, 0.5f, false, false);
        teleport.AddComponent<MeshRenderer>().material = new Material("TeleportDissolve");
        Add<TeleportSkill>(teleport, ("tpDistance", 8f), ("spawnEffectTime", 1f), ("psDuration", 1f), ("pause", 1f),
            ("whatIsGround", LayerMask.GetMask("Ground")), ("checkBeforeTpingThere", LayerMask.GetMask("WhatIsObstacle")),
            ("fadeIn", AnimationCurve.Linear(0, 0, 1, 1)), ("fadeOut", AnimationCurve.Linear(0, 1, 1, 0)));

        // 7 Explosion: its range (tag ExplosionRange) shows at the clicked point. It lies on the Skill layer, which the
        // project's collision matrix keeps apart from Default, so an enemy's weapon and feet don't take the blast again.
        var explosion = Skill(7);
        var blast = Obj("ExplosionEffect", explosion.transform, Vector3.zero, "ExplosionRange", "Skill");
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Skill"), LayerMask.NameToLayer("Default"));
        Sphere(blast, 5f, true);
        Particles(blast, 1, 0.1f);
        Add<ExplosionSkill1>(explosion, ("explosionEffect", blast));

        // 8 Poison Cloud and 9 Ice Sphere: the orb in the left hand flies out, fast enough to reach any point on the
        // screen before the skill's time is up (else it never comes back to the hand).
        var cloud = Skill(8);
        Particles(cloud, 3, 3f, false, false);
        Sphere(cloud, 3f, true);
        Add<PoisionCloud>(cloud, ("magicOrbSpeed", 25f), ("targetOffsetY", 1.2f), ("animDuration", 2f));
        var ice = Skill(9, null, new Vector3(0, 200, 0));
        Body(ice);
        Particles(ice, 3, 1f, false, false);
        Sphere(ice, 0.5f, true);
        Obj("Frost", ice.transform);
        Obj("Shards", ice.transform);
        Obj("IceBall", ice.transform);
        Add<IceSphere>(ice, ("magicOrbSpeed", 10f), ("damage", 5f), ("animDuration", 2f));

        // 10 Jump Smash: ghost particles, the time warp plane and three force fields.
        var smash = Skill(10);
        Particles(smash, 2, 0.1f, false, false);
        Sphere(smash, 6f, true, default, false);
        Obj("TimeWarpPlane", smash.transform);
        Particles(Obj("StartForceField", smash.transform), 0.5f, 0.1f, false, false);
        Particles(Obj("HitForceField", smash.transform), 0.3f, 0.1f, false, false);
        Particles(Obj("EndForceField", smash.transform), 0.3f, 0.1f, false, false);
        Add<JumpSmash>(smash, ("damage", 20f), ("knockBackPower", 10f), ("skillDuration", 3f), ("animDuration", 2f),
            ("layerMask", LayerMask.GetMask("Enemy")), ("psOffset", new Vector3(0, -1, 0)));

        // 11 Hurricane Kick: the spin around the player.
        var kick = Skill(11, p, new Vector3(0, 1, 0));
        Sphere(kick, 2f, true);
        var impact = Particles(Obj("Impact", kick.transform), 0.5f, 0.1f, false, false);
        Add<HurricaneKick>(kick, ("spellPrefab", Obj("HurricaneEffect", kick.transform)), ("damage", 10), ("lifeTimeTimer", 3f),
            ("Particle", p.Find("Hips").gameObject), ("player", player), ("ps", impact), ("sword", p.Find("WeaponHolder/SwordSlot/Sword").gameObject));

        // 12 Earth Shatter, at the feet point in front of the player.
        var shatter = Skill(12);
        Particles(shatter, 3, 2.5f, false, false);
        Add<EarthShatter>(shatter, ("damage", 20f), ("knockBackPower", 5f), ("skillDuration", 3f));

        // 13 Flying Kick: its trigger hits enemies, its solid part stops at obstacles.
        var flyingKick = Skill(13);
        Body(flyingKick, false);
        Sphere(flyingKick, 1.2f, true);
        Box(flyingKick, Vector3.one * 0.5f);
        Particles(Obj("KickTrail", flyingKick.transform), 1, 0.1f, false, false);
        Add<FlyingKick>(flyingKick, ("damage", 20f), ("skillDuration", 1.5f), ("kickSpeed", 500f), ("knockBackForce", 5f));

        // 14 Electric Sweep: the sword's sweep.
        var sweep = Skill(14);
        Particles(sweep, 1.5f, 0.5f, false, false);
        Sphere(sweep, 2.5f, true);
        Add<ElectricSweep>(sweep, ("damage", 20f), ("knockBackForce", 10f), ("animDuration", 0.5f), ("skillDuration", 1.5f));

        // 15 Laser Beam, 16 Ice Rain: they stand at the clicked point.
        var laser = Skill(15);
        Particles(laser, 3, 1.5f, true);
        Add<LaserBeam>(laser, ("yOffset", new Vector3(0, 1, 0)), ("spellPrefab", laser), ("damage", 1), ("lifeTimeTimer", 3f),
            ("Particle", laser), ("player", player));
        var iceRain = Skill(16);
        Particles(iceRain, 3, 2.5f, true);
        Add<IceRain>(iceRain, ("spellPrefab", iceRain), ("damage", 2), ("lifeTimeTimer", 3f), ("Particle", iceRain), ("player", player));

        // 17 Whirlwind, 18 Slowing, 19 Healing: thrown from or placed at the player.
        var whirl = Skill(17);
        Body(whirl, false);
        Sphere(whirl, 1f, true);
        Add<Whirlwind>(whirl, ("spellPrefab", whirl), ("throwForce", 6f), ("damage", 5), ("lifeTimeTimer", 2.5f), ("player", player),
            ("spawner", p.Find("ThrowPoint").gameObject));
        var slowing = Skill(18);
        Sphere(slowing, 4f, true);
        Add<SlowingSpell>(slowing, ("spellPrefab", slowing), ("damage", 2), ("lifeTimeTimer", 4f), ("player", player),
            ("spawner", p.Find("Spawner").gameObject));
        var healing = Skill(19);
        Sphere(healing, 3f, true);
        Add<HealingSpell>(healing, ("spellPrefab", healing), ("lifeTimeTimer", 5f), ("healTimer", 1f), ("player", player),
            ("spawner", p.Find("Spawner").gameObject));

        // 20 Invisibility: its dissolve material goes onto the player's body.
        var invisible = Skill(20);
        invisible.AddComponent<MeshRenderer>().material = new Material("Invisible");
        Particles(Obj("Sparkles", invisible.transform), 1, 0.1f, false, false);
        Add<InvisibilitySkill>(invisible, ("lifeTimeTimer", 5f), ("fadeIn", AnimationCurve.Linear(0, 0, 1, 1)), ("spawnEffectTime", 1f),
            ("Weapon", p.Find("WeaponHolder").gameObject), ("Aura", Obj("Aura", p)), ("PlayerBody", p.GetChild(0).GetComponent<Renderer>().material));

        foreach (var s in skills) s.SetActive(false);
        Set(skillActivation, "skill", skills);
        Set(skillActivation, "cooldown", cooldowns);
    }
}
