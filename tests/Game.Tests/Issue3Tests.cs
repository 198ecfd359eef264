// The start: main menu, quitting, volumes, the sound manager, the pause menu, the showcase, cursors and fades.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class Issue3Tests : GameTest
{
    static SoundManager Sm => SoundManager.instance;
    /// <summary>
    /// Reads an exposed mixer parameter through the sound manager's private audioMixer field.
    /// </summary>
    static float Mixer(string name)
    {
        Field<AudioMixer>(Sm, "audioMixer").GetFloat(name, out var v);
        return v;
    }

    [Fact]
    public void PlayStopsTheMenuThemeFadesOutLoadsTheGameAndPlaysTheAmbientTracksInTurn()
    {
        // Play is pressed 1.2 s into the menu. Half a second later the theme has stopped and the
        // fade is over 0.3, but the scene has not changed yet.
        Do("run 1.2", "press Play", "run 0.5");
        Assert.False(Sm.IsPlaying("MenuTheme"));
        Assert.True(Get<Image>("SceneFader/Fade").color.a > 0.3f);
        Assert.Equal("MenuScene", Engine.ActiveScene);
        Do("run 1");
        Assert.Equal("GameScene", Engine.ActiveScene);
        Assert.True(Sm.IsPlaying("AmbientForest"));
        // Over the next 3 s the game music volume rises. 14 s later the ambience has moved on from
        // the forest to the cave track.
        float start = Mixer("GameMusicVolume");
        Do("run 3");
        Assert.True(Mixer("GameMusicVolume") > start);
        Do("run 14");
        Assert.True(Sm.IsPlaying("AmbientCave"));
        NoScriptErrors();
    }

    [Fact]
    public void EachExitQuitsAndSavesTheVolumes()
    {
        // Each case gives the scene, the input that opens its menu, and the exit button. For
        // GameOver/Exit the pause is closed again and the player is killed, so the game-over panel
        // shows.
        foreach (var (scene, open, button) in new[] { ("MenuScene", "press Options", "MenuCanvas/Exit"), ("GameScene", "key Escape", "ExitGame"), ("GameScene", "key Escape", "GameOver/Exit") })
        {
            GameHost.Start();
            Do("load " + scene, "run 0.2", open, "value MusicSlider -25");
            if (button == "GameOver/Exit") { Do("key Escape"); Stats.TakeDamage(Stats.HP); Do("run 0.1"); }
            Do("press " + button);
            Assert.True(Engine.QuitRequested, button);
            // Reloading the prefs from their file proves the volume was written to it, not only
            // held in memory.
            PlayerPrefs.Reload();
            Assert.Equal(-25f, PlayerPrefs.GetFloat("MusicVolume", 0));
        }
    }

    [Fact]
    public void SlidersSetTheMixerAndTheNextRunStartsWithTheSavedValues()
    {
        Do("press Options", "value MusicSlider -30", "value SfxSlider -50");
        Assert.Equal(-30f, Mixer("MusicVolume"));
        Assert.Equal(-50f, Mixer("SfxVolume"));
        // After quitting, the host is started again; the saved volumes must reach both the mixer
        // and the slider.
        Do("quit");
        PlayerPrefs.Reload();
        GameHost.Start();
        Do("run 0.1");
        Assert.Equal(-30f, Mixer("MusicVolume"));
        Assert.Equal(-50f, Get<Slider>("SfxSlider").value);
    }

    [Fact]
    public void OneSoundManagerLastsAndTheMenuThemeFadesIn()
    {
        // The menu music starts below -30 and fades up above -1 within 2.5 s.
        float start = Mixer("MenuMusic");
        Do("run 2.5");
        Assert.True(start < -30);
        Assert.True(Mixer("MenuMusic") > -1);
        var first = Sm;
        // Going to GameScene and back keeps the first instance, and only one SoundManager exists.
        Do("load GameScene", "run 0.1", "load MenuScene", "run 0.1");
        Assert.Same(first, Sm);
        Assert.Single(Engine.SceneObjects, o => o.GetComponent<SoundManager>() != null);
    }

    [Fact]
    public void SoundManagerPlaysStopsAndReportsItsSounds()
    {
        // PlaySound skips a sound that is already playing, while PlaySoundAlways plays it anyway.
        // That makes two prints, not three.
        Sm.PlaySound("BossTheme");
        Do("run 1");
        Sm.PlaySound("BossTheme");
        Sm.PlaySoundAlways("BossTheme");
        Assert.Equal(2, Count("Sound: BossTheme"));
        Sm.StopPlaying("BossTheme");
        Assert.False(Sm.IsPlaying("BossTheme"));

        // With a 0.5 s delay the sound is not yet playing at 0.3 s and is playing at 0.6 s.
        Sm.PlaySoundWithDelay("LevelUp", 0.5f);
        Do("run 0.3");
        Assert.False(Sm.IsPlaying("LevelUp"));
        Do("run 0.3");
        Assert.True(Sm.IsPlaying("LevelUp"));
        Sm.StopPlayAllSounds();
        Assert.False(Sm.IsPlaying("LevelUp") || Sm.IsPlaying("MenuTheme"));

        // Both position calls create a temporary "New Game Object" with an AudioSource; the
        // delayed one has pitch 2. After 1.5 more seconds both must be gone.
        Sm.PlayClipAtPosition("Explosion", new Vector3(1, 0, 1));
        Sm.StartCoroutine(Sm.PlayClipAtPositionWithDelayAndChangePitch("JumpSmashHit", Vector3.zero, 0.2f, 2f));
        Do("run 0.3");
        var temps = Engine.SceneObjects.Where(o => o.name == "New Game Object").Select(o => o.GetComponent<AudioSource>()).ToList();
        Assert.Equal(2, temps.Count);
        Assert.Contains(temps, a => a.pitch == 2f);
        Do("run 1.5");
        Assert.Empty(Engine.SceneObjects.Where(o => o.name == "New Game Object").Select(o => o.GetComponent<AudioSource>()));

        // An unknown name only prints a warning and plays nothing.
        Sm.PlaySound("Nope");
        Assert.True(Printed("Warning: Sound:Nope not found!"));
        Assert.False(Sm.IsPlaying("Nope"));
    }

    [Fact]
    public void EscapePausesAndResumesButNotOverTheOpenInventory()
    {
        // Pausing sets timeScale to 0 and pauses audio. Resume restores timeScale 1, and Escape
        // over the open inventory does not pause.
        PlayFromMenu();
        Do("key Escape");
        Assert.True(Go("PauseMenu").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Do("press Resume");
        Assert.True(Printed("Sound: ButtonClick"));
        Assert.False(Go("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Do("key I", "run 0.5", "key Escape");
        Assert.False(Go("PauseMenu").activeSelf);
    }

    [Fact]
    public void ResolutionDropdownListsRoundedRatesWithoutFiftyNineAndSetsTheChoice()
    {
        PlayFromMenu();
        Do("key Escape", "run 0.1");
        var dropdown = Get<TMP_Dropdown>("ResolutionDropDown");
        // Rates are rounded, 59 Hz entries are dropped, and the texts keep their double and
        // trailing spaces. Value 3 picks 2560 x 1440, and Fullscreen 0 turns full screen off.
        Assert.Equal(new[] { "1280 x 720  @ 60 Hz ", "1920 x 1080  @ 60 Hz ", "1920 x 1080  @ 144 Hz ", "2560 x 1440  @ 165 Hz " },
            dropdown.options.Select(o => o.text));
        Assert.StartsWith("1920 x 1080", dropdown.captionText);
        Do("value ResolutionDropDown 3", "value Fullscreen 0");
        Assert.Equal(2560, Screen.width);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void TheHeroSpinsAndKnocksBackASkeletonThatTouchesItUntilItLeaves()
    {
        Do("run 0.5");
        Assert.False(Go("Hero/Sword").activeSelf);
        Assert.True(Get<Animator>("Hero").GetBool("isUsingKick"));
        var light = Go("Directional Light").transform.rotation;
        var skeleton = Go("Skeleton").GetComponent<SkeletonMainScene>();
        // The skeleton is put 1.2 units from the spinning hero. Within 150 frames it must turn
        // non-kinematic, be kinematic again 0.3 s later, and the light must have turned.
        Do("set Skeleton Transform.position 0,0,1.2");
        bool knocked = false;
        for (int i = 0; i < 150 && !knocked; i++)
        {
            Engine.Step();
            knocked = !skeleton.GetComponent<Rigidbody>().isKinematic;
        }
        Assert.True(knocked);
        Do("run 0.3");
        Assert.True(skeleton.GetComponent<Rigidbody>().isKinematic);
        Assert.NotEqual(light.y, Go("Directional Light").transform.rotation.y);
        NoScriptErrors();
    }

    [Fact]
    public void SkeletonsPatrolChaseAndAttackTheHero()
    {
        var skeletons = Engine.SceneObjects.Where(o => o.name == "Skeleton").Select(o => o.GetComponent<SkeletonMainScene>()).ToList();
        bool patrolled = false, chased = false, attacked = false, knocked = false;
        // For 150 frames each skeleton is sorted by animation and range. Running out of sight
        // counts as a patrol, running in sight as a chase.
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            foreach (var s in skeletons)
            {
                bool running = s.thisAnimation.IsPlaying("run");
                patrolled |= running && !s.playerInSightRange;
                chased |= running && s.playerInSightRange;
                attacked |= s.thisAnimation.IsPlaying("attack") && s.playerInAttackRange;
                knocked |= !s.GetComponent<Rigidbody>().isKinematic;
            }
        }
        Assert.True(patrolled && chased && attacked && knocked, $"{patrolled} {chased} {attacked} {knocked}");
        NoScriptErrors();
    }

    [Fact]
    public void HoveringEachKindOfUiSetsItsCursorAndLeavingSetsTheDefault()
    {
        // Hovers each UI element, checks the cursor it sets, then leaves it again before the next
        // one.
        static void Hover(params (string path, string cursor)[] uis)
        {
            foreach (var (path, cursor) in uis)
            {
                Do("hover " + path);
                Assert.True(Cursor.current.name == cursor, path + " gave " + Cursor.current.name);
                Do("leave " + path);
            }
        }
        Do("load GameScene", "run 0.2", "key Escape");
        Hover(("ResolutionDropDown", "CursorButton"), ("Resume", "CursorButton"), ("MusicSlider", "CursorPause"));
        // Closes the pause menu, walks into the shop and opens the shop, inventory and skill tree,
        // so that every UI hovered next is shown.
        Do("key Escape", "click -235 130", "run 6", "key F", "key I", "key Tab");
        Hover(("Skill0", "CursorSkillTree"), ("PlayerInv", "CursorInventory"), ("CloseInventory", "CursorButton"), ("BuyHelmet", "CursorShop"),
            ("Slots", "CursorDefault"), ("Slots/Slot1", "CursorButton"), ("HpText", "CursorHud"));
        // After the last leave, the cursor is back to the default.
        Assert.Equal("CursorDefault", Cursor.current.name);
        NoScriptErrors();
    }

    [Fact]
    public void EachSceneFadesInFromBlack()
    {
        foreach (var scene in new[] { "MenuScene", "GameScene" })
        {
            Do("load " + scene, "run 0.1");
            // 0.1 s after loading, the fade is still nearly black (alpha > 0.8); after another
            // second it is almost clear.
            Assert.True(Get<Image>("SceneFader/Fade").color.a > 0.8f, scene);
            Do("run 1");
            Assert.True(Get<Image>("SceneFader/Fade").color.a < 0.05f, scene);
        }
    }
}
