// GameScene, built in code: managers, the player and its children, the ground, the HUD, the options,
// the skill tree, the hotbar and the inventory. The skills, enemies, boss, shop and tutorial are in
// the other GameScene files.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

public static partial class GameScene
{
    /// <summary>
    /// The player's spawn point. The camera is placed 20 above it, the start ground tile is centred
    /// just below it at (-250, -1, 150), and the level-up effect is put here, not under the player.
    /// </summary>
    public static readonly Vector3 Start = new Vector3(-250, 0, 150);
    /// <summary>
    /// The number of skill buttons and the length of every per-skill array given to Hotbar and
    /// Skilltree; the icons are looked up as SkillIcon0 to SkillIcon20.
    /// </summary>
    public const int SkillCount = 21;

    /// <summary>
    /// These are shared by the builders in all parts of this partial class. Build fills them in
    /// call order, so a builder may only use the ones set by earlier calls.
    /// </summary>
    static AudioMixer mixer;
    /// <summary>
    /// Player() sets player, and three later steps read it: Build for the camera target, Hud for
    /// PlayerController and PlayerStats, and InventoryUi.
    /// </summary>
    static GameObject player, hud, skillTreeRoot, credits;
    static Transform top;
    static Inventory inventory;
    static Skilltree skilltree;
    static Hotbar hotbar;
    static SkillActivation skillActivation;

    /// <summary>
    /// The order matters. The mixer comes first because the sound manager, GameOverOrWon and the
    /// options use it. Player runs before the camera that targets it and before Hud, which adds the
    /// PlayerController whose inventoryUI InventoryUi later sets. top must exist before Hud,
    /// SkillTreeAndHotbar and InventoryUi hang their canvases under it. The skills, enemies,
    /// spawners, shop, boss and tutorial run last, once every field here is set.
    /// </summary>
    public static void Build()
    {
        // No fresh flag is passed, so a mixer already built, for example by MenuScene, is reused.
        mixer = Sounds.Mixer();
        // The component is added at the end of the UI setup, once the credits canvas it is given
        // exists.
        var gameManager = Obj("GameManager");
        Sounds.Add(Obj("SoundManager"), mixer);
        Obj("EventSystem").AddComponent<EventSystem>();
        Obj("Directional Light", null, new Vector3(0, 10, 0)).AddComponent<Light>();
        Player();
        Ground();
        var camera = Obj("Main Camera", null, Start + new Vector3(0, 20, 0), "MainCamera");
        camera.AddComponent<Camera>();
        // CameraController.Start takes the offset as camera minus target: (-250, 20, 150) - (-250,
        // 0, 150) = (0, 20, 0), and it keeps that offset from then on.
        Add<CameraController>(camera, ("target", player.transform));
        // The top canvas: the HUD, skill tree, skillbar, inventory and shop are canvases in it, so what the pointer enters has a grandparent.
        top = Ui("Canvas", null).transform;
        Hud();
        Options.Add(mixer, true);
        Fader.Add();
        SkillTreeAndHotbar();
        InventoryUi();
        // This uses the same false flag as the GameOver and GameWon screens; GameManager receives
        // it as creditsCanvas.
        credits = Ui("CreditsCanvas", null, null, false);
        Text("Credits", credits.transform, "Thanks for playing");
        // moveableLayers gets only the Ground mask, so the Backdrop and the Rock, which are not on
        // Ground, fall outside it.
        Add<GameManager>(gameManager, ("creditsCanvas", credits), ("moveableLayers", LayerMask.GetMask("Ground")));
        Skills();
        Enemies();
        Spawners();
        Shop();
        Boss();
        Tutorial();
    }

    // Ground tiles (layer Ground, top at y = 0); a pit lies between the start and the east tiles, with a bridge.
    static void Ground()
    {
        // Each centre lies at y = -1 with height 2, so every tile's top is at y = 0. GroundStart
        // spans x -280 to -220 and GroundEast x -216 to -194, which leaves a 4 m gap at x -220 to
        // -216. The bridge fills that gap for z 170 to 180 and the pit covers z 120 to 170, so
        // together they run the whole 60 m side of the start tile.
        var tiles = new (string name, Vector3 center, Vector3 size)[]
        {
            ("GroundStart", new Vector3(-250, -1, 150), new Vector3(60, 2, 60)),
            ("GroundArena", new Vector3(-286, -1, 197), new Vector3(48, 2, 50)),
            ("GroundEast", new Vector3(-205, -1, 150), new Vector3(22, 2, 60)),
            ("GroundBridge", new Vector3(-218, -1, 175), new Vector3(4, 2, 10)),
            ("GroundNorth", new Vector3(-241, -1, 201), new Vector3(42, 2, 42)),
        };
        // The last argument puts each tile on the Ground layer, the layer picked by the ground
        // masks of PlayerController, GameManager and FallDownDebug.
        foreach (var (name, center, size) in tiles) Box(Obj(name, null, center, null, "Ground"), size);
        // Far below, the land under the map that the mouse points at off the tiles (not Ground: no one walks there).
        Box(Obj("Backdrop", null, new Vector3(-245, -30, 165)), new Vector3(400, 2, 400));
        // A rock on the start tile that stops kicks and rolls and that no one teleports into.
        Box(Obj("Rock", null, new Vector3(-262, 1.5f, 130), "WhatIsObstacle", "WhatIsObstacle"), new Vector3(2, 3, 2));
        // The pit is on Unity's built-in Ignore Raycast layer, so raycasts with the default layer
        // mask pass through it. With centre y -6 and height 10 it spans y -11 to -1, just under
        // the tile tops and far above the Backdrop at y -30.
        var pit = Obj("FallDown", null, new Vector3(-218, -6, 145), null, "Ignore Raycast");
        Box(pit, new Vector3(4, 10, 50), default, true);
        Add<FallDownDebug>(pit, ("ground", LayerMask.GetMask("Ground")));
    }

    static void Player()
    {
        player = Obj("Player", null, Start, "Player", "Player");
        Body(player, false);
        Capsule(player);
        player.AddComponent<Animator>();
        var body = Obj("Body", player.transform, new Vector3(0, 1, 0));
        body.AddComponent<MeshRenderer>().material = new Material("PlayerBody");
        Obj("Hips", player.transform, new Vector3(0, 1, 0));
        var feet = Obj("Feet", player.transform, Vector3.zero);
        Obj("FeetPoint", feet.transform, new Vector3(0, 0, 1.5f));
        var hand = Obj("LeftHand", player.transform, new Vector3(-0.5f, 1.2f, 0.3f), "LeftHand");
        var aura = Obj("MagicAuraHolder", hand.transform, Vector3.zero, "MagicAuraHolder");
        Body(aura);
        var orb = Obj("MagicOrb", aura.transform, Vector3.zero);
        orb.AddComponent<ParticleSystemRenderer>().material = new Material("MagicOrb");
        orb.GetComponent<ParticleSystemRenderer>().material.SetColor("_FresnelColor", new Color(0.6f, 0.2f, 1f));
        Obj("OrbLight", orb.transform, Vector3.zero).AddComponent<Light>().color = new Color(0.6f, 0.2f, 1f);
        var weapons = Obj("WeaponHolder", player.transform, new Vector3(0.5f, 1.2f, 0.3f), "WeaponHolder");
        // Weapon0 to Weapon4 are made before SwordSlot, so SwordSlot is the sixth child created
        // under WeaponHolder.
        for (int i = 0; i < 5; i++) Obj("Weapon" + i, weapons.transform, Vector3.zero);
        Obj("Sword", Obj("SwordSlot", weapons.transform, Vector3.zero).transform, Vector3.zero);
        Obj("FlyingKickPosition", player.transform, new Vector3(0, 1, 0.5f), "FlyingKickPosition");
        Obj("Spawner", player.transform, Vector3.zero);
        Obj("ThrowPoint", player.transform, new Vector3(0, 1, 1));
    }

    /// <summary>
    /// Adds a TextMeshPro text to a new UI object; in Hud each call passes the same string as name
    /// and tag.
    /// </summary>
    static TextMeshProUGUI Tmp(string name, Transform parent, string tag)
    {
        var t = Ui(name, parent, tag).AddComponent<TextMeshProUGUI>();
        return t;
    }

    static void Hud()
    {
        hud = Ui("PlayerHud", top, "PlayerHud");
        Cursors.Add(hud);
        var stats = Ui("Stats", hud.transform, "HUD");
        // The three bars get only an Image each; their tags, equal to their names, are what tell
        // them apart.
        foreach (var tag in new[] { "HpSlider", "LipSlider", "ExpSlider" }) Image(Ui(tag, stats.transform, tag));
        foreach (var tag in new[] { "HpText", "ExpText", "LvlText", "GoldText", "KillsText" }) Tmp(tag, stats.transform, tag);
        // The horizontal speed is twice the vertical one.
        Add<ScrollHealthGlobe>(Ui("HealthGlobe", stats.transform).AddComponent<RawImage>().gameObject, ("horizontalSpeed", 0.1f), ("verticalSpeed", 0.05f));
        var light = Ui("BreathingLight", stats.transform);
        light.AddComponent<Animator>();
        light.AddComponent<BreathingLight>();
        var panel = Ui("StatPanel", hud.transform, "HUD");
        var hpText = Text("MaxHp", panel.transform);
        var defText = Text("Defense", panel.transform);
        var multiText = Text("SkillMultiplier", panel.transform);
        Ui("Minimap", hud.transform);
        Ui("Hints", hud.transform);
        // Both end screens are made with the false flag. Only GameOver gets Retry; GameWon offers
        // just Menu and Exit.
        var over = Ui("GameOver", hud.transform, null, false);
        var won = Ui("GameWon", hud.transform, null, false);
        // GameOverOrWon sits on the HUD root and supplies the handlers for all five end-screen
        // buttons.
        var endings = Add<GameOverOrWon>(hud, ("audioMixer", mixer));
        Button("Retry", over.transform, "Button", endings.Retry);
        Button("Menu", over.transform, "Button", endings.Menu);
        Button("Exit", over.transform, "Button", endings.Exit);
        Button("WonMenu", won.transform, "Button", endings.Menu);
        Button("WonExit", won.transform, "Button", endings.Exit);
        Particles(Obj("LevelUpEffect", null, Start, "LevelUpEffect"), 2f, 0.1f, false, false);
        // PlayerController is added here rather than in Player(), and its masks are set at once:
        // Ground for whatIsGround, Enemy for WhatIsEnemy. LayerMask.GetMask returns an int, hence
        // the casts.
        Set(player.AddComponent<PlayerController>(), "whatIsGround", (LayerMask)LayerMask.GetMask("Ground"));
        Set(player.GetComponent<PlayerController>(), "WhatIsEnemy", (LayerMask)LayerMask.GetMask("Enemy"));
        // PlayerStats comes after PlayerController and gets the three StatPanel texts for max HP,
        // defense and skill multiplier.
        Add<PlayerStats>(player, ("_hpText", hpText), ("_defText", defText), ("_skillMulti", multiText));
    }

    static void SkillTreeAndHotbar()
    {
        skillTreeRoot = Ui("SkillTreeCanvas", top, "SkillTree");
        Cursors.Add(skillTreeRoot);
        // The window is made with the false flag, and OaCSkilltree receives it as skillTree with
        // IsOpen false, which matches that state.
        var window = Ui("SkillTreeWindow", skillTreeRoot.transform, null, false);
        var panel = Ui("SkillPanel", window.transform, "SkillTreeCursor");
        var points = Text("SkillPoints", window.transform);
        var costs = new Text[SkillCount];
        var greys = new GameObject[SkillCount];
        var selects = new GameObject[SkillCount];
        var icons = new GameObject[SkillCount];
        // Each skill button i gets icon SkillIcon i and three children: a Cost text, a Grey
        // overlay and a SelectFrame made with the false flag. All four arrays line up by index
        // with the skill id.
        for (int i = 0; i < SkillCount; i++)
        {
            var button = Button("Skill" + i, panel.transform, null);
            button.GetComponent<Image>().sprite = Sprite("SkillIcon" + i);
            icons[i] = button.gameObject;
            costs[i] = Text("Cost", button.transform);
            greys[i] = Ui("Grey", button.transform);
            selects[i] = Ui("SelectFrame", button.transform, null, false);
        }

        var skillbar = Ui("Skillbar", top, "Skillbar");
        Cursors.Add(skillbar);
        var slots = Ui("Slots", skillbar.transform, "Hotbar");
        var slotIcons = new GameObject[9];
        var cooldownTexts = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            // Slots 0 to 5 become Slot1 to Slot6 and are made active; index 6 becomes QSlot with
            // the flag false. For example, i = 5 gives Slot6 and i = 6 gives QSlot.
            var slot = Ui(i < 6 ? "Slot" + (i + 1) : "QSlot", slots.transform, null, i < 6);
            slotIcons[i] = Ui("Icon", slot.transform, null, false);
            Image(slotIcons[i]);
            cooldownTexts[i] = Text("Cooldown", slot.transform);
        }
        // Hotbar gets the skill icons, slot icons and select frames by index, a false IsSelected
        // per skill, and skillSlot as 7 zeros, one per slot.
        hotbar = Add<Hotbar>(slots, ("iconsSkill", icons), ("iconsHotbar", slotIcons), ("frame", new GameObject[SkillCount]),
            ("selectFrame", selects), ("IsSelected", new bool[SkillCount]), ("skillSlot", new int[7]));
        // Skill ids 0 to 2 cost 1 point and ids 3 to 20 cost 2, so all skills together cost 39
        // points. The tree starts with 5 points and every skillUnlocked entry false.
        skilltree = Add<Skilltree>(skillTreeRoot, ("skillCostText", costs), ("frame", new GameObject[SkillCount]), ("grey", greys),
            ("skillCost", Enumerable.Range(0, SkillCount).Select(i => i < 3 ? 1 : 2).ToArray()), ("skillUnlocked", new bool[SkillCount]),
            ("hB", hotbar), ("skillPoints", 5), ("skillPointWindowText", points));
        // The tree needs the hotbar (hB) when it is created, so the hotbar's link back to the tree
        // can only be set afterwards.
        hotbar.sT = skilltree;
        var tree = Add<OaCSkilltree>(skillTreeRoot, ("skillTree", window), ("IsOpen", false));
        for (int i = 0; i < SkillCount; i++)
        {
            // Each pass takes its own copy; without it, the lambdas would share the for variable
            // and all see 21, its value after the loop.
            int id = i;
            // skillClick is added before TrySelectSkill, so one click reaches the tree first and
            // then the hotbar.
            icons[i].GetComponent<Button>().onClick.AddListener(() => skilltree.skillClick(id));
            icons[i].GetComponent<Button>().onClick.AddListener(() => hotbar.TrySelectSkill(id));
        }
        Button("Reset", window.transform, "Button", skilltree.ResetSkilltree);
        // This sets one global cooldown of 1 s and, for each of the 7 slots, one timer and one
        // cooldown text. It also passes in the hotbar and the tree's open/close script.
        skillActivation = Add<SkillActivation>(Obj("SkillActivation", null, null, "SkillActivation"),
            ("globalCooldown", 1f), ("slottimer", new float[7]), ("cooldownText", cooldownTexts), ("hB", hotbar), ("oCST", tree));
    }

    static void InventoryUi()
    {
        // This single Inventory component is shared by every ClickHandler and ItemDropHandler
        // below and by HUD.
        inventory = Obj("Inventory", null, null, "Inventory").AddComponent<Inventory>();
        var canvas = Ui("InventoryCanvas", top);
        Cursors.Add(canvas);
        var panels = new GameObject[3];
        var examples = new GameObject[3];
        string[] names = { "PlayerInv", "PlayerInv(1)", "PlayerInv(2)" };
        string[] clicks = { "OnHelmItemClicked", "OnArmorItemClicked", "OnBootsItemClicked" };
        string[] kinds = { "Helmet", "Armor", "Boots" };
        for (int i = 0; i < 3; i++)
        {
            // Panel i is named PlayerInv, PlayerInv(1) or PlayerInv(2), and the last argument
            // steps by 150: 300, 450, 600. The next line sets its size to 120 by 120.
            var panel = panels[i] = Ui(names[i], canvas.transform, "InventoryCursor", true, 1500, 300 + 150 * i);
            ((RectTransform)panel.transform).sizeDelta = new Vector2(120, 120);
            var slot = Ui("Slot", panel.transform, "InventoryCursor");
            var button = Button("ItemButton", slot.transform, "InventoryCursor");
            var click = Add<ClickHandler>(button.gameObject, ("_Inventory", inventory));
            // Binds the ClickHandler method named in clicks[i]: the helmet handler for panel 0,
            // armor for 1, boots for 2. CreateDelegate throws ArgumentException during the build
            // if no such parameterless method exists.
            var method = (UnityEngine.Events.UnityAction)System.Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), click, clicks[i]);
            button.onClick.AddListener(method);
            var image = Ui("ItemImage", button.transform);
            // The item image starts disabled, as every slot starts empty.
            Image(image).enabled = false;
            image.AddComponent<ItemDragHandler>();
            // HUD takes each child of a panel for a slot: the example image (shown while the slot is empty) lies in the slot.
            examples[i] = Ui("ExampleImage", slot.transform);
            Image(examples[i], kinds[i] + "Example");
            Add<ItemDropHandler>(panel, ("_Inventory", inventory));
            // All three panels end up hidden. InventoryOnAndOff receives them, together with the
            // close button.
            panel.SetActive(false);
        }
        // HUD's example images follow the panel order: helmet, armor, boots.
        Add<HUD>(canvas, ("ExampleImage", examples[0]), ("ExampleImage1", examples[1]), ("ExampleImage2", examples[2]), ("Inventory", inventory));
        var close = Button("CloseInventory", canvas.transform, "Button");
        Add<InventoryOnAndOff>(canvas, ("_Inventory", panels[0]), ("_Inventory1", panels[1]), ("_Inventory2", panels[2]), ("_Button", close));
        // Only the first panel goes to PlayerController as inventoryUI, and that component must
        // already have been added by Hud.
        Set(player.GetComponent<PlayerController>(), "inventoryUI", panels[0]);
    }

    /// <summary>
    /// A partial method without an implementing declaration has its calls removed by the compiler,
    /// so each of these runs only where another part of the class defines it.
    /// </summary>
    static partial void Skills();
    static partial void Enemies();
    static partial void Spawners();
    static partial void Shop();
    static partial void Boss();
    static partial void Tutorial();
}
