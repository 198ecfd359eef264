// MenuScene, built in code: the sound manager, the main menu, the options canvas, the scene fader,
// and the showcase of the hero spinning its hurricane kick among skeletons.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using static Kit;

public static class MenuScene
{
    public static void Build()
    {
        var mixer = Sounds.Mixer();
        Sounds.Add(Obj("SoundManager"), mixer);
        Add<Camera>(Obj("Main Camera", null, new Vector3(0, 20, -2), "MainCamera"));
        Obj("EventSystem").AddComponent<EventSystem>();
        Obj("Directional Light", null, new Vector3(0, 10, 0)).AddComponent<Light>();
        Box(Obj("Ground", null, null, null, "Ground"), new Vector3(40, 1, 40), new Vector3(0, -0.5f, 0));

        // The hero the skeletons look up as their player, through GameManager.
        var hero = Obj("Hero", null, Vector3.zero, "Player", "Player");
        hero.AddComponent<Animator>();
        Capsule(hero);
        var sword = Obj("Sword", hero.transform, new Vector3(0.5f, 1, 0));
        var spinPoint = Obj("SpinPoint", hero.transform, new Vector3(0, 1, 0));
        var spin = Obj("HurricaneKick", hero.transform, new Vector3(0, 1, 0));
        // The kick reaches 1 m: less far than a skeleton stabs, so one that stops to attack is out of it.
        Sphere(spin, 1f, true);
        Body(spin);
        var impact = Particles(Obj("Impact", spin.transform), 0.5f, 0.5f, false, false);
        var spell = Obj("HurricaneEffect", null, new Vector3(0, 1, 0));
        Add<HurricaneMainScene>(spin, ("spellPrefab", spell), ("throwForce", 1), ("Particle", spinPoint), ("player", hero), ("ps", impact), ("sword", sword));

        Add<GameManager>(Obj("GameManager"), ("playerGo", hero), ("moveableLayers", LayerMask.GetMask("Ground")));
        var hud = Obj("PlayerHud", null, null, "PlayerHud");
        for (int i = 0; i < 6; i++) Obj("Screen" + i, hud.transform, null, null, null, false);

        // One far off patrols, one within sight chases, one close by is in the kick's reach.
        foreach (var at in new[] { new Vector3(-8, 0, 8), new Vector3(4, 0, 4), new Vector3(0, 0, -1.2f) }) Skeleton(at);

        var fader = Fader.Add();
        var canvas = Ui("MenuCanvas", null);
        var mainMenu = Add<MainMenu>(canvas, ("sceneToLoad", "GameScene"), ("sceneFader", fader));
        var options = Options.Add(mixer, false);
        Button("Play", canvas.transform, "Button", mainMenu.Play, options.PlayButtonClick);
        Button("Options", canvas.transform, "Button", options.TogglePauseMenu, options.PlayButtonClick);
        Button("Exit", canvas.transform, "Button", mainMenu.Exit);
    }

    static void Skeleton(Vector3 position)
    {
        var s = Obj("Skeleton", null, position, "Enemy", "Enemy");
        Capsule(s);
        Body(s);
        s.AddComponent<NavMeshAgent>().speed = 2f;
        Legacy(s, ("idle", 1), ("run", 0.8f), ("attack", 1), ("waitingforbattle", 2), ("gethit", 0.5f), ("die", 1.5f));
        var dagger = Obj("Dagger", s.transform, new Vector3(0.4f, 2.6f, 0), "Dagger");
        Box(dagger, new Vector3(0.2f, 0.2f, 1f), default, true);
        s.GetComponent<Animation>().AddSwing("attack", "Dagger", new Vector3(0.4f, 1, 1.4f));
        Add<SkeletonMainScene>(s, ("whatIsGround", LayerMask.GetMask("Ground")), ("whatIsPlayer", LayerMask.GetMask("Player")),
            ("walkPointRange", 6f), ("sightRange", 6f), ("attackRange", 1.5f), ("timeBetweenAttacks", 2f));
    }
}
