/*
 * Drives the options and pause menu: it fills a resolution dropdown at start, applies the chosen
 * resolution or fullscreen mode, and pauses time and audio while its object is active. Enabling
 * the object calls PauseGame and disabling it calls ContinueGame. Escape flips the object's own
 * active state, so closing the menu resumes play. Both pause steps are skipped while the MenuTheme
 * sound is playing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    private GameObject optionsUI;
    Resolution[] resolutions;
    private TMP_Dropdown resolutionDropdown;

    private void Awake()
    {
        // The dropdown is looked up in Awake so the reference exists before Start clears and fills
        // it.
        resolutionDropdown = GameObject.FindGameObjectWithTag("ResolutionDropDown").GetComponent<TMP_Dropdown>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePauseMenu();
        }
    }

    private void OnEnable()
    {
        PauseGame();
    }

    private void OnDisable()
    {
        ContinueGame();
    }

    // Starting Resolution from Unity Doc -> https://docs.unity3d.com/ScriptReference/Screen-resolutions.html

    private void Start()
    {
        // Drops every mode reported at 59 Hz; SetResolution later indexes this same filtered
        // array.
        resolutions = System.Array.FindAll(Screen.resolutions, r => r.refreshRate != 59);

        // Clear all previous entries
        resolutionDropdown.ClearOptions();
        // Temporary variable
        List<string> _options = new List<string>();

        // The loop overwrites this index on each width and height match, so the last matching mode
        // wins, whatever its refresh rate.
        int currentResolutionIndex = 0;
        // Chrunch through all resolutions and store them in List
        for (int i = 0; i < resolutions.Length; i++)
        {
            // CompareRefreshRates rounds both sides before comparing, e.g. 143 becomes 144 and the
            // already rounded 144 stays 144.
            if (CompareRefreshRates(resolutions[i].refreshRate, GetRoundedRefreshRate(resolutions[i].refreshRate)) && resolutions[i].refreshRate != 59)
            {
                // The label shows the rounded rate, e.g. a 1920 x 1080 mode at 143 Hz is listed as
                // 1920 x 1080 @ 144 Hz.
                string option = resolutions[i].width + " x " + resolutions[i].height + "  @ " + GetRoundedRefreshRate(resolutions[i].refreshRate) + " Hz ";
                _options.Add(option);
            }
            // Set default in Dropdown
            if (resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
                currentResolutionIndex = i;
        }
        // Add all options to Dropdown
        resolutionDropdown.AddOptions(_options);
        // Build Visual Update in UI
        resolutionDropdown.value = currentResolutionIndex;
        // Update UI
        resolutionDropdown.RefreshShownValue();
    }
	public void SetResolution (int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];
        // Set given Height and Width with predefined fullscreen mode
		Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
	}

    // Round Refresh Rates -> from Resolution
    private static int GetRoundedRefreshRate(int refreshRate)
    {
        // Each listed rate maps to its rounded neighbour. Any other odd rate above 60 is raised by
        // one, e.g. 143 to 144, while rates such as 50 or 120 come back unchanged.
        return refreshRate switch
        {
            23 => 24,
            29 => 30,
            47 => 48,
            59 => 60,
            60 => 60,
            74 => 75,
            75 => 75,
            164 => 165,
            165 => 165,
            239 => 240,
            240 => 240,
            _ => (refreshRate <= 60 || refreshRate % 2 <= 0 ? refreshRate : refreshRate + 1),
        };
    }

    private static bool CompareRefreshRates(int a, int b)
    {
        return GetRoundedRefreshRate(a) == GetRoundedRefreshRate(b);
    }
    public void SetFullscreen (bool isFullscreen)
    {
        // sets given fullscreen mode
        Screen.fullScreen = isFullscreen;
    }

    public void TogglePauseMenu ()
    {
        // Toggles this component's own object; deactivating it triggers OnDisable and so
        // ContinueGame.
        optionsUI = this.gameObject;
        // Invert the optionsMenu bool
        optionsUI.SetActive(!optionsUI.activeSelf);
    }

    public void StopMenuTheme()
    {
        SoundManager.instance.StopPlaying("MenuTheme");
    }

    public void PlayButtonClick ()
    {
        SoundManager.instance.PlaySoundAlways("ButtonClick");
    }

    public void PauseGame()
    {
        // While the menu theme plays, the time scale and listener pause are left as they are.
        if (!SoundManager.instance.IsPlaying("MenuTheme"))
        {
            // Freezing time using timeScale 0
            Time.timeScale = 0f;
            AudioListener.pause = true;
        }
    }
    public void ContinueGame()
    {
        if (!SoundManager.instance.IsPlaying("MenuTheme"))
        {
            // Defrosting time using timeScale 1
            Time.timeScale = 1f;
            AudioListener.pause = false;
        }
    }

    public void ExitGame ()
    {
        SoundManager.instance.PlaySound("ButtonClick");
        Application.Quit();
    }
}
