// GameScene's world: one enemy of each kind (and their prefabs for the spawners), the spawner rooms,
// the shop with its equipment, the boss arena and the tutorial.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Kit;

public static partial class GameScene
{
    /// <summary>
    /// Filled by Enemies and read by Spawners and Tutorial; until Enemies has run they are null, so
    /// those two must be built after it.
    /// </summary>
    static GameObject skeletonPrefab, magePrefab, rhinoPrefab, gladiatorPrefab, crabPrefab;
    /// <summary>
    /// Bit masks, not layer indices; Senses casts them to LayerMask for the AI fields.
    /// </summary>
    static readonly int ground = LayerMask.GetMask("Ground"), playerMask = LayerMask.GetMask("Player");

    static GameObject Enemy(string name, Vector3 at, float speed = 3.5f)
    {
        // Tagged Enemy and placed on the Enemy layer, with a capsule, a body and a NavMeshAgent
        // whose speed defaults to 3.5.
        var e = Obj(name, null, at, "Enemy", "Enemy");
        Capsule(e);
        Body(e);
        e.AddComponent<NavMeshAgent>().speed = speed;
        return e;
    }

    /// <summary>
    /// Children get the Default layer explicitly, so an enemy's blade, feet and canvas are not on
    /// its Enemy layer.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 at, string tag = null) =>
        Obj(name, parent.transform, at, tag, "Default");

    static Image HealthBar(GameObject enemy)
    {
        // The canvas floats 2.5 above the enemy's origin; the returned Image is what each AI gets
        // as hpSlider.
        var canvas = Child(enemy, "HpCanvas", new Vector3(0, 2.5f, 0));
        canvas.AddComponent<HealthBarLook>();
        return Image(Ui("HpBar", canvas.transform));
    }

    static ParticleSystem Electro(GameObject enemy) => Particles(Child(enemy, "Electro", new Vector3(0, 1, 0)), 1, 0.1f, true, false);

    // A weapon held raised, over every head (tag Dagger for the player's check); the attack clip brings it down
    // in front as far as the attack range, so each swing hits the player in reach anew.
    static void Blade(GameObject enemy, string name)
    {
        // Raised at height 2.6 the trigger clears heads; the swing brings it to (0.3, 1, 1.5), 1.5
        // ahead at body height. The Animation looked up here must already be on the enemy, and
        // both callers run Legacy before Blade.
        Box(Child(enemy, name, new Vector3(0.3f, 2.6f, 0), "Dagger"), new Vector3(0.2f, 0.2f, 1.2f), default, true);
        enemy.GetComponent<Animation>().AddSwing("attack", name, new Vector3(0.3f, 1, 1.5f));
    }

    /// <summary>
    /// Every AI gets the same five fields from here; only the sight and attack ranges vary, such as
    /// 6 and 1.5 for the skeleton and 30 and 3.5 for the boss.
    /// </summary>
    static (string, object)[] Senses(GameObject enemy, float sight, float attack) => new (string, object)[]
    {
        ("whatIsGround", (LayerMask)ground), ("whatIsPlayer", (LayerMask)playerMask), ("sightRange", sight), ("attackRange", attack),
        ("agent", enemy.GetComponent<NavMeshAgent>())
    };

    // The ranged crab, with the point it shoots from; its projectile hurts the player and is gone on any other hit.
    static GameObject Crab(string name, Vector3 at)
    {
        var crab = Enemy(name, at);
        // Each Crab call builds its own projectile prefab, so the scene crab and CrabPrefab don't
        // share one.
        var projectile = MakePrefab(Obj("CrabProjectile"));
        Sphere(projectile, 0.2f, true);
        Body(projectile, false);
        Add<Projectile>(projectile, ("damageOfEnemyWhoShotThisProctile", 12));
        // projectile, projectilePosition and walkPointRange are assigned directly on the returned
        // AI, while the other enemies get such values by name through Set.
        var ai = Add<EnemyAI>(crab, Senses(crab, 12, 6f));
        ai.projectile = projectile;
        ai.projectilePosition = Child(crab, "ProjectilePosition", new Vector3(0, 1, 0.8f)).transform;
        ai.walkPointRange = 4;
        crab.AddComponent<CrabEnemy>();
        return crab;
    }

    // Children: 0 dagger, 1 model, 2 health bar canvas, 3 electro particles, 4 feet.
    static GameObject Skeleton(string name, Vector3 at)
    {
        var s = Enemy(name, at);
        // The child calls below run in the order of the index list above, Blade making child 0;
        // moving a call shifts every later index.
        Legacy(s, ("idle", 1), ("run", 0.8f), ("attack", 1), ("waitingforbattle", 2), ("gethit", 0.5f), ("die", 2.5f), ("dance", 2), ("gotstunned", 1));
        Blade(s, "Dagger");
        Child(s, "Model", Vector3.zero);
        var bar = HealthBar(s);
        Electro(s);
        var ai = Add<SkeletonAI>(s, Senses(s, 6, 1.5f));
        Set(ai, "walkPointRange", 5f);
        Set(ai, "hpSlider", bar);
        // The feet trigger stands just clear of the ground: the ground's own trigger stay would clear the crystal rain's tick.
        var feet = Child(s, "Feet", new Vector3(0, 0.15f, 0));
        // Half of the 0.2 height is 0.1, so the box centred at 0.15 spans 0.05 to 0.25 and stays
        // clear of ground level at 0.
        Box(feet, new Vector3(0.6f, 0.2f, 0.6f), default, true);
        // The feet trigger is handed this skeleton's own AI as sAI.
        Add<DamageEnemyJHEditon>(feet, ("sAI", ai));
        return s;
    }

    // Children: 0 model, 1 staff, 2 health bar canvas, 3 electro particles, 4 shoot location (turned back, as BlueBallMove flies back).
    static GameObject Mage(string name, Vector3 at)
    {
        var m = Enemy(name, at);
        Legacy(m, ("idle", 1), ("run", 0.8f), ("attack", 1), ("gethit", 0.5f), ("die", 2.5f), ("dance", 2), ("gotstunned", 1));
        Child(m, "Model", Vector3.zero);
        Child(m, "Staff", new Vector3(0.3f, 1, 0.3f));
        var bar = HealthBar(m);
        Electro(m);
        var shot = Child(m, "ShootLocation", new Vector3(0, 1.2f, 0.8f));
        shot.transform.localRotation = Quaternion.Euler(0, 180, 0);
        // A new BlueBall prefab is made on each Mage call, tagged MageShot and removed by
        // DestroyObject after 4; the AI receives it both as projectile and as shootEffect.
        var ball = MakePrefab(Obj("BlueBall", null, null, "MageShot"));
        Sphere(ball, 0.3f, true);
        Body(ball);
        Add<BlueBallMove>(ball, ("speed", 0.1f), ("blueBallDamage", 15));
        Add<DestroyObject>(ball, ("destroyDelayTimer", 4f));
        var ai = Add<MageSkeletonAI>(m, Senses(m, 8, 6f));
        ai.projectile = ball;
        Set(ai, "hpSlider", bar);
        Set(ai, "shootEffect", ball);
        return m;
    }

    // Children: 0 claws, 1 model, 2 health bar canvas, 3 electro particles, 4 the jump attack's collider.
    static GameObject Rhino(string name, Vector3 at)
    {
        var rhino = Enemy(name, at);
        // The rhino uses an Animator rather than Legacy clips, so its swing is keyed on the
        // CanAttack state instead of a clip name.
        rhino.AddComponent<Animator>();
        // The claws, raised, strike out while CanAttack's state plays.
        Box(Child(rhino, "Claws", new Vector3(0, 2.6f, 0), "Claws"), new Vector3(0.8f, 0.4f, 1.2f), default, true);
        // The claws move from height 2.6 to (0, 1, 1.5), 1.5 in front at body height.
        rhino.GetComponent<Animator>().AddSwing("CanAttack", "Claws", new Vector3(0, 1, 1.5f));
        Child(rhino, "Model", Vector3.zero);
        var bar = HealthBar(rhino);
        Electro(rhino);
        // Child 4, a 2 by 1 by 2 trigger 1.2 ahead of the rhino, tagged for the jump attack.
        Box(Child(rhino, "ClawJumpAttack", new Vector3(0, 1, 1.2f), "ClawJumpAttack"), new Vector3(2, 1, 2), default, true);
        var ai = Add<RhinoEnemyAI>(rhino, Senses(rhino, 8, 2f));
        // Each pair is a field name and a value passed to Set on the rhino's AI.
        foreach (var (f, v) in new (string, object)[] { ("hpSlider", bar), ("secStartRange", 3), ("secEndRange", 5), ("clawJumpAttackDamage", 25) })
            Set(ai, f, v);
        return rhino;
    }

    // Children: 0 sword, 1 model, 2 health bar canvas, 3 electro particles, 4 the bones down to the shield's collider.
    static GameObject Gladiator(string name, Vector3 at)
    {
        var gladiator = Enemy(name, at);
        Legacy(gladiator, ("idle", 1), ("run", 0.8f), ("attack", 1), ("gethit", 0.6f), ("die", 2.5f), ("dance", 2), ("gotstunned", 1));
        Blade(gladiator, "Sword");
        Child(gladiator, "Model", Vector3.zero);
        var bar = HealthBar(gladiator);
        Electro(gladiator);
        // Bip01 and the nine path segments become a chain, each the child of the last, ending at
        // bronzeshield; every bone sits at zero, so the collider's 3.1 is its height above the
        // gladiator.
        var bone = Child(gladiator, "Bip01", Vector3.zero);
        const string shield = "Bip01 Pelvis/Bip01 Spine/Chest/Bip01 Neck/Bip01 L Clavicle/L_Shoulder/L_Forearm/L_Hand/bronzeshield";
        foreach (var part in shield.Split('/'))
            bone = Child(bone, part, Vector3.zero);
        // The shield, raised, bashes forward while its clip (gethit) plays.
        Box(Child(bone, "Collider", new Vector3(0, 3.1f, 0), "GladiatorShield"), new Vector3(1.2f, 1, 2), default, true);
        // The swing finds the collider by this path, so the chain above must keep the same names;
        // while gethit plays it moves to (0, 1, 1.4).
        gladiator.GetComponent<Animation>().AddSwing("gethit", "Bip01/" + shield + "/Collider", new Vector3(0, 1, 1.4f));
        var ai = Add<GladiatorSkeletonAI>(gladiator, Senses(gladiator, 8, 2f));
        foreach (var (f, v) in new (string, object)[] { ("hpSlider", bar), ("shieldAttack", 20), ("startRange", 3), ("endRange", 5), ("attackSpeed", 0.5f), ("health", 120f) })
            Set(ai, f, v);
        return gladiator;
    }

    static void Waypoints(string kind, params Vector3[] points)
    {
        // Names count from 1, so four points give MageWaypoint1 to MageWaypoint4, all at the root
        // of the scene.
        for (int i = 0; i < points.Length; i++) Obj(kind + "Waypoint" + (i + 1), null, points[i]);
    }

    // One of each kind on the east ground tile, and a prefab of each for the spawners.
    static partial void Enemies()
    {
        // The ranged crab first: the homing missile looks for the first enemy.
        Crab("Crab", new Vector3(-205, 0, 125));
        Skeleton("Skeleton", new Vector3(-205, 0, 140));
        // Each enemy starts on its kind's first waypoint; the mage's points make a 4 by 6
        // rectangle, the rhino's 6 by 6 and the gladiator's 14 by 6.
        Waypoints("Mage", new Vector3(-200, 0, 150), new Vector3(-196, 0, 150), new Vector3(-196, 0, 156), new Vector3(-200, 0, 156));
        Mage("MageSkeleton", new Vector3(-200, 0, 150));
        Waypoints("Rhino", new Vector3(-208, 0, 165), new Vector3(-202, 0, 165), new Vector3(-202, 0, 171), new Vector3(-208, 0, 171));
        Rhino("Rhino", new Vector3(-208, 0, 165));
        Waypoints("Gladiator", new Vector3(-212, 0, 128), new Vector3(-212, 0, 134), new Vector3(-198, 0, 134), new Vector3(-198, 0, 128));
        Gladiator("Gladiator", new Vector3(-212, 0, 128));

        // The prefabs come from the same builders at the origin, so each is a full second enemy
        // with its own children, and the Crab and Mage builders make another projectile prefab for
        // them.
        skeletonPrefab = MakePrefab(Skeleton("SkeletonPrefab", Vector3.zero));
        magePrefab = MakePrefab(Mage("MagePrefab", Vector3.zero));
        rhinoPrefab = MakePrefab(Rhino("RhinoPrefab", Vector3.zero));
        gladiatorPrefab = MakePrefab(Gladiator("GladiatorPrefab", Vector3.zero));
        crabPrefab = MakePrefab(Crab("CrabPrefab", Vector3.zero));
    }

    // A spawner room: walls, the spawner trigger, the door, two gates (children 3, 4), their stop points (5, 6) and dust (7, 8).
    static GameObject Room(string name, Vector3 at, string tag = null)
    {
        var room = Obj(name, null, at, tag);
        Child(room, "Walls", Vector3.zero);
        var spawner = Child(room, "Spawner", Vector3.zero);
        // The spawner is on Ignore Raycast, like the shop and boss triggers.
        spawner.layer = LayerMask.NameToLayer("Ignore Raycast");
        Child(room, "Door", new Vector3(0, 0, -6));
        // The gates hang at height 5 over their stop points at height 1 and start inactive; Box
        // returns a collider, whose gameObject is switched off.
        Box(Child(room, "Gate1", new Vector3(-6, 5, 0)), new Vector3(1, 4, 4)).gameObject.SetActive(false);
        Box(Child(room, "Gate2", new Vector3(6, 5, 0)), new Vector3(1, 4, 4)).gameObject.SetActive(false);
        Child(room, "GateStop1", new Vector3(-6, 1, 0));
        Child(room, "GateStop2", new Vector3(6, 1, 0));
        Particles(Child(room, "Dust1", new Vector3(-6, 0, 0)), 2, 0.1f, false, false);
        Particles(Child(room, "Dust2", new Vector3(6, 0, 0)), 2, 0.1f, false, false);
        return room;
    }

    static partial void Spawners()
    {
        // This spawner stands alone at (-196, 0, 176), next to the enemies' tile, and gets only
        // the skeleton prefab.
        Add<EnemySpawner>(Obj("EnemySpawner", null, new Vector3(-196, 0, 176)), ("skeleton", skeletonPrefab));

        var room = Room("SpawnerRoom", new Vector3(-230, 0, 210));
        // Child 1 is Room's Spawner; its trigger, 4 high and lifted by 2, spans from the floor to
        // height 4 over an 8 by 8 area.
        var spawner = room.transform.GetChild(1).gameObject;
        Box(spawner, new Vector3(8, 4, 8), new Vector3(0, 2, 0), true);
        // Portals and spawn points share x -3 and 3, the first on the left; these children follow
        // Room's nine, from index 9 on.
        var portal1 = Particles(Child(room, "Portal1", new Vector3(-3, 1, 4)), 1, 0.1f, true, false);
        var portal2 = Particles(Child(room, "Portal2", new Vector3(3, 1, 4)), 1, 0.1f, true, false);
        var points = new[] { Child(room, "SpawnPoint1", new Vector3(-3, 0, 4)).transform, Child(room, "SpawnPoint2", new Vector3(3, 0, 4)).transform };
        // The prefab array's order is skeleton, mage, rhino, gladiator, crab.
        Add<EnemySpawnerSystem>(spawner, ("enemys", new[] { skeletonPrefab, magePrefab, rhinoPrefab, gladiatorPrefab, crabPrefab }), ("enemyCounter1", 2), ("enemyCounter2", 1),
            ("enemyIndex1", 0), ("enemyIndex2", 1), ("enemySpawnIndex1", 0), ("enemySpawnIndex2", 1), ("enemySpawnTransforms", points),
            ("spawnDelay", 1f), ("spawn2SortsOfEnemeies", true), ("ps", portal1), ("ps2", portal2));
    }

    static GameObject Item<T>(string name, string holder) where T : InventoryItemBase
    {
        // A prefab on the Item layer with a 1 by 1 by 1 trigger lifted by 0.5, so its bottom rests
        // at ground level.
        var item = MakePrefab(Obj(name, null, null, null, "Item"));
        Box(item, Vector3.one, new Vector3(0, 0.5f, 0), true);
        // The sprite is looked up by the item name plus Sprite, such as HelmetFirstSprite.
        Add<T>(item, ("_Image", Sprite(name + "Sprite")));
        // The holder type is resolved by name from the Game assembly, such as "HelmHolder, Game";
        // Type.GetType returns null when no such type exists.
        item.AddComponent(System.Type.GetType(holder + ", Game"));
        return item;
    }

    static partial void Shop()
    {
        var canvas = Ui("ShopCanvas", top, "ShopCanvas");
        Cursors.Add(canvas);
        var window = Ui("ShopWindow", canvas.transform, null, false);
        var prompt = Ui("OpenPrompt", canvas.transform, null, false);
        Text("PressF", prompt.transform, "Press F to trade");
        string[] names = { "Helmet", "Helmet1", "Helmet2", "Armor", "Armor1", "Armor2", "Boots", "Boots1", "Boots2" };
        var logic = canvas.AddComponent<ShopLogic>();
        // names and items line up by index, nine each: _btnHelmet1 is the button for Helmet1,
        // whose item field gets HelmetSecond.
        for (int i = 0; i < 9; i++) Set(logic, "_btn" + names[i], Button("Buy" + names[i], window.transform, "Shop"));
        var items = new[]
        {
            Item<HelmetFirst>("HelmetFirst", "HelmHolder"), Item<HelmetSecond>("HelmetSecond", "HelmHolder"), Item<HelmetThird>("HelmetThird", "HelmHolder"),
            Item<ArmorFirst>("ArmorFirst", "ArmorHolder"), Item<ArmorSecond>("ArmorSecond", "ArmorHolder"), Item<ArmorThird>("ArmorThird", "ArmorHolder"),
            Item<BootsFirst>("BootsFirst", "BootsHolder"), Item<BootsSecond>("BootsSecond", "BootsHolder"), Item<BootsThird>("BootsThird", "BootsHolder"),
        };
        for (int i = 0; i < 9; i++) Set(logic, names[i], items[i]);
        Set(logic, "_Inventory", inventory);
        var close = Button("CloseShop", window.transform, "Button");
        // The shop trigger, 6 by 6 and 4 high from the floor, on Ignore Raycast at (-235, 0, 130).
        var trigger = Obj("Shop", null, new Vector3(-235, 0, 130), null, "Ignore Raycast");
        Box(trigger, new Vector3(6, 4, 6), new Vector3(0, 2, 0), true);
        Add<ShopOnAndOff>(trigger, ("ShopBackground", window), ("OpenCanvas", prompt), ("_btn", close));
    }

    static partial void Boss()
    {
        var at = new Vector3(-286, 0, 200);
        var boss = Enemy("InfernalisBoss", at);
        // The skin child, tagged Boss, carries the Animator and the two attack spheres; the same
        // Animator goes to the AI as bossAnimator.
        var skin = Child(boss, "InfernalisSkin", Vector3.zero, "Boss");
        var animator = skin.AddComponent<Animator>();
        var range = Child(skin, "Range", new Vector3(0, 1, 0));
        Sphere(range, 3f, true);
        range.AddComponent<WizHitRange>();
        // The hit sphere, 1.5 ahead with radius 1.5, starts inactive.
        var hit = Child(skin, "Attack001Sphere1", new Vector3(0, 1, 1.5f));
        Sphere(hit, 1.5f, true);
        hit.AddComponent<ShereDamagePlayer>();
        hit.SetActive(false);
        Child(boss, "Model", Vector3.zero);
        Electro(boss);
        var shotPoint = Child(boss, "ShotPoint", new Vector3(0, 1.5f, 1.5f));
        shotPoint.transform.localRotation = Quaternion.Euler(0, 180, 0);

        // Each boss shot prefab is a 0.5 trigger sphere with a body, removed by DestroyObject
        // after 4.
        GameObject Shot(string name, string tag)
        {
            var s = MakePrefab(Obj(name, null, null, tag));
            Sphere(s, 0.5f, true);
            Body(s);
            Add<DestroyObject>(s, ("destroyDelayTimer", 4f));
            return s;
        }
        var poisonShot = Shot("PoisonShot", "BossPoisonShot");
        poisonShot.AddComponent<WizardShotMove>();
        var fireBall = Shot("FireBall", "FireBall");
        fireBall.AddComponent<FireBallController>();
        var healComplete = MakePrefab(Obj("HealCompleteEffect"));
        Particles(healComplete, 1);
        Add<DestroyObject>(healComplete, ("destroyDelayTimer", 1f));
        var phase2 = MakePrefab(Obj("Phase2Fire"));
        Particles(phase2, 1, 2f, true);
        phase2.AddComponent<BossFollow>();
        Add<BossFireController>(phase2, ("fireDamage", 1));
        var marker = MakePrefab(Obj("DarkExplosionMarker"));
        Particles(marker, 1, 0.1f);
        Add<DestroyObject>(marker, ("destroyDelayTimer", 1.5f));
        var darkExplosion = MakePrefab(Obj("DarkExplosion"));
        // Fx0 to Fx2 take child indices 0 to 2, and the collider is child 3, 2.3 below the
        // explosion's origin with radius 2.5.
        for (int i = 0; i < 3; i++) Child(darkExplosion, "Fx" + i, Vector3.zero);
        Sphere(Child(darkExplosion, "ExplosionCollider", new Vector3(0, -2.3f, 0), "DarkExplosion"), 2.5f, true);
        Add<DarkExplosionController>(darkExplosion, ("disableColliderSec", 0.5f), ("explosionDamage", 30));
        Add<DestroyObject>(darkExplosion, ("destroyDelayTimer", 2f));

        // The agent stops 3 from its target, inside the 3.5 attack range that Senses gives the AI
        // below.
        boss.GetComponent<NavMeshAgent>().stoppingDistance = 3;
        // The states come before the AI in the inspector, so the AI's word is last in a frame (Jump Smash's freeze holds).
        boss.AddComponent<WizFollow>();
        boss.AddComponent<WizAttack001>();
        Add<WizPoisonShot>(boss, ("poisonShotAttack", poisonShot));
        Add<WizFireBall>(boss, ("fireBallAttack", fireBall));
        Add<WizHeal>(boss, ("healCompleteEffect", healComplete));
        Add<WizDarkExplosionAttack>(boss, ("explosionLocationEffect", marker), ("explosionEffect", darkExplosion), ("eplosionLocationEffectSec", 1f));
        var wizard = Add<WizardBossAi>(boss, Senses(boss, 30, 3.5f));
        foreach (var (f, v) in new (string, object)[]
        {
            ("health", 1000f), ("attackDamage", 40), ("spellRange", 15f), ("timeBetweenAttacks", 2f),
            ("phase2DamageCapStart", 400), ("phase2DamageCapEnd", 500), ("darkExplosionAttackDelaySecStart", 2f), ("darkExplosionAttackDelaySecEnd", 4f),
            ("HealAmount", 300), ("phase2Effect", phase2), ("bossAnimator", animator), ("poisonShotAttackDelaySec", 3f),
            ("fireBallAttackDelaySec", 3f), ("poisonShotFirstAttackDelaySec", 2f), ("poisonShotAttackDamage", 20), ("fireBallAttackDamage", 35),
        }) Set(wizard, f, v);

        // The heal location and its effect share the point (-300, 0, 215), each with its own tag.
        Obj("BossHealLocation", null, new Vector3(-300, 0, 215), "BossHealLocation");
        Particles(Obj("HealEffect", null, new Vector3(-300, 0, 215), "HealEffect"), 5, 0.1f, true);
        // The aura starts at the boss's position and carries BossFollow, as the phase-2 fire
        // prefab does.
        var aura = Obj("Phase2Aura", null, at, "Phase2Aura");
        Particles(aura, 1, 0.1f, true);
        aura.AddComponent<BossFollow>();
        var bossCanvas = Ui("BossCanvas", null, "BossCanvas");
        Image(Ui("BossHealthBar", bossCanvas.transform, null, false));
        // Across every way into the arena: from the start tile (south) and from the north tile (east).
        var activation = Obj("BossActivation", null, new Vector3(-268, 0, 196), null, "Ignore Raycast");
        // The box, 24 wide in x and 52 in z around (-268, 196), covers x from -280 to -256 and z
        // from 170 to 222, all east of the boss at x -286.
        Box(activation, new Vector3(24, 4, 52), new Vector3(0, 2, 0), true);
        activation.AddComponent<BossActivation>();
    }

    static partial void Tutorial()
    {
        // The same layout as the spawner room, placed at (-250, 0, 200) and tagged
        // TutorialSpawner.
        var room = Room("TutorialSpawner", new Vector3(-250, 0, 200), "TutorialSpawner");
        var spawner = room.transform.GetChild(1).gameObject;
        Box(spawner, new Vector3(8, 4, 8), new Vector3(0, 2, 0), true, false);
        // These spawn points sit 5 in, one further than the spawner room's 4, and follow Room's
        // nine children.
        var points = new[] { Child(room, "SpawnPoint1", new Vector3(-3, 0, 5)).transform, Child(room, "SpawnPoint2", new Vector3(3, 0, 5)).transform };
        Add<TutorialSpawner>(spawner, ("enemy", skeletonPrefab), ("enemySpawnTransforms", points), ("spawnDelay", 3f));

        // Placed at Start, the point the homing missile is also built near.
        var tutorial = Obj("Tutorial", null, Start);
        Particles(tutorial, 3, 0.1f, false, false);
        // Creates the texts Step0 to Step22.
        for (int i = 0; i < 23; i++) Text("Step" + i, tutorial.transform, "Tutorial step " + i);
        Add<global::Tutorial>(tutorial, ("tutorialEnabled", true), ("textPosOffset", new Vector3(0, 3, 0)), ("numberOfKillsAfterFirstRoom", 7));
    }
}
