// Parts both scenes hold: the scene fader, the options/pause canvas and the cursors.
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Kit;

public static class Fader
{
    /// <summary>
    /// Builds a SceneFader on its own canvas with a black Fade image. The curve is linear, from 0
    /// at time 0 to 1 at time 1.
    /// </summary>
    public static SceneFader Add()
    {
        var go = Ui("SceneFader", null, "SceneFader");
        var img = Image(Ui("Fade", go.transform));
        img.color = Color.black;
        return Add<SceneFader>(go, ("img", img), ("fadeCurve", AnimationCurve.Linear(0, 0, 1, 1)));
    }
}

/// <summary>
/// Each canvas passed to Add gets its own MouseOverUI and a new texture array. The order in
/// Textures is the index order named in the comment above it.
/// </summary>
public static class Cursors
{
    // MouseOverUI's array: skill tree, shop, HUD, pause menu, button, inventory, default.
    public static Texture2D[] Textures() => new[]
    {
        Texture("CursorSkillTree"), Texture("CursorShop"), Texture("CursorHud"), Texture("CursorPause"),
        Texture("CursorButton"), Texture("CursorInventory"), Texture("CursorDefault")
    };

    public static MouseOverUI Add(GameObject canvas) => Add<MouseOverUI>(canvas, ("cursorTextureArray", Textures()));
}

public static class Options
{
    /// <summary>The options canvas (tag OptionsUI): child 0 is the pause menu, closed at start.</summary>
    public static OptionsMenu Add(AudioMixer mixer, bool inGame)
    {
        var canvas = Ui("OptionsUI", null, "OptionsUI");
        Cursors.Add(canvas);
        var menu = Ui("PauseMenu", canvas.transform);
        Image(menu);
        var options = menu.AddComponent<OptionsMenu>();
        var dropdown = Ui("ResolutionDropDown", menu.transform, "ResolutionDropDown").AddComponent<TMP_Dropdown>();
        dropdown.onValueChanged.AddListener(options.SetResolution);
        var fullscreen = Ui("Fullscreen", menu.transform).AddComponent<Toggle>();
        // isOn is set from Screen.fullScreen before the listener is added, so building the menu
        // does not call SetFullscreen.
        fullscreen.isOn = Screen.fullScreen;
        fullscreen.onValueChanged.AddListener(options.SetFullscreen);
        var music = Slider("MusicSlider", menu.transform);
        var sfx = Slider("SfxSlider", menu.transform);
        // MixerController sits on the canvas, not on the menu, and gets both sliders before their
        // listeners are hooked to it.
        var mixerController = Add<MixerController>(canvas, ("audioMixer", mixer), ("musicSlider", music), ("sfxSlider", sfx));
        music.onValueChanged.AddListener(mixerController.SetMusicVolume);
        sfx.onValueChanged.AddListener(mixerController.SetSfxVolume);
        Button("Resume", menu.transform, "Button", options.TogglePauseMenu, options.PlayButtonClick);
        Button("ExitGame", menu.transform, "Button", options.ExitGame);
        // The menu is hidden only after all its children are built. The caller gets the
        // OptionsMenu back so it can hook further buttons, as MenuScene does.
        menu.SetActive(false);
        return options;
    }

    static Slider Slider(string name, Transform parent)
    {
        var s = Ui(name, parent).AddComponent<Slider>();
        // The range is -80 to 0; Sounds.Mixer starts every volume parameter at 0, the top of this
        // range.
        s.minValue = -80;
        s.maxValue = 0;
        return s;
    }
}
