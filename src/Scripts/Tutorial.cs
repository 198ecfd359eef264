/*
 * Runs a linear tutorial whose steps are this object's child prompts, one per value of index. Each
 * frame it shows only the current prompt, placed at the player's position plus an offset, and
 * tests the current step's condition; when the condition is met, index advances by one. startIndex
 * trails index so that each advance plays one cue. The conditions read the skill tree, hotbar,
 * spawner, kill counter, open canvases and which SoundManager sounds are playing. Skipping or
 * disabling the tutorial removes it and its spawner and grants 40 experience and 100 gold.
 */
using UnityEngine;


public class Tutorial : MonoBehaviour
{
    GameObject[] tutorialTexts;
    /// <summary>
    /// Defaults to 0, is only incremented, and never passes index.
    /// </summary>
    int startIndex;
    [SerializeField] int index;
    public int Index { get { return index; } }
    Skilltree skillTree;
    GameObject shopWindow;
    Hotbar hotbar;
    GameObject tutorialSpawner;
    [SerializeField] Vector3 textPosOffset;
    BoxCollider spawnerCollider;
    TutorialSpawner tutorialSpawnerScript;
    float timer;
    public bool tutorialEnabled;
    int tabCounter;
    float pitchIncrease;
    [SerializeField] int numberOfKillsAfterFirstRoom;
    GameObject optionsCanvas;
    ParticleSystem ps;
    float soundTimer;
    PlayerStats playerStats;

    float startPitch = 1f;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        playerStats = GameManager.instance.playerStats;
        optionsCanvas = GameObject.FindGameObjectWithTag("OptionsUI").transform.GetChild(0).gameObject;
        shopWindow = GameObject.FindGameObjectWithTag("ShopCanvas").transform.GetChild(0).gameObject;
        tutorialSpawner = GameObject.FindGameObjectWithTag("TutorialSpawner");
        timer = 0;
        hotbar = GameObject.FindGameObjectWithTag("Hotbar").GetComponent<Hotbar>();
        tutorialSpawnerScript = tutorialSpawner.transform.GetChild(1).GetComponent<TutorialSpawner>();
        spawnerCollider = tutorialSpawnerScript.transform.GetComponent<BoxCollider>();
        skillTree = GameObject.FindGameObjectWithTag("SkillTree").GetComponent<Skilltree>();
        // One prompt per child, in child order. Step 22 reads tutorialTexts[22], so at least 23
        // children are needed.
        tutorialTexts = new GameObject[transform.childCount];
        index = 0;
        tabCounter = 0;
        startPitch = 1f;
        pitchIncrease = 0.025f;
        for (var i = 0; i < transform.childCount; i++)
        {
            tutorialTexts[i] = transform.GetChild(i).gameObject;
        }
    }
    private void Start()
    {
        // A disabled tutorial grants the same starting experience and gold as skipping it with
        // Space.
        if (!tutorialEnabled)
        {
            Destroy(gameObject);
            Destroy(tutorialSpawner);
            playerStats.Experience = 40;
            playerStats.Gold = 100;
        }
    }
    void Update()
    {
        if (CameraController.cinematicSceneEnabled)
        {
            return;
        }

        // Skipping is offered only during the first two steps. Destroy takes effect at the end of
        // the frame, so the rest of this Update still runs once.
        if (Input.GetKeyDown(KeyCode.Space) && index <= 1)
        {
            SoundManager.instance.PlaySoundAlways("StepDone");
            Destroy(tutorialSpawner);
            Destroy(gameObject);
            playerStats.Experience = 40;
            playerStats.Gold = 100;
        }
        if (startIndex < index)
        {
            if (index == 17)
            {
                SoundManager.instance.PlaySoundWithDelay("SurroundedByIdiots", 2f);
                startIndex++;
            }
            else if (index == 18)
            {
                startIndex++;
            }
            else if (index == 19)
            {
                startIndex++;
            }
            else if (index == 20)
            {
                startIndex++;
            }
            else if (index == 21)
            {
                startIndex++;
            }
            else if (index == 22)
            {
                startIndex++;
            }
            else
            {
                StartCoroutine(SoundManager.instance.PlayClipAtPositionWithDelayAndChangePitch("StepDone", GameManager.instance.playerGo.transform.position, 0, startPitch));
                startPitch += pitchIncrease;
                startIndex++;
            }
        }
        for (var i = 0; i < tutorialTexts.Length; i++)
        {
            if (i == index)
            {
                tutorialTexts[i].SetActive(true);
                tutorialTexts[i].transform.position = GameManager.instance.playerGo.transform.position + textPosOffset;
            }
            else
            {
                tutorialTexts[i].SetActive(false);
            }
        }
        if (index == 0)
        {
            // The click only counts while Time.timeScale is exactly 1.
            if (Input.GetMouseButtonDown(0) && Time.timeScale == 1)
            {
                index++;
            }
        }
        else if (index == 1)
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                tabCounter++;
            }
            // Needs two Tab presses made while on this step.
            if (tabCounter == 2)
            {
                index++;
            }
        }
        else if (index == 2)
        {
            if (skillTree.skillPoints == 0)
            {
                index++;
            }
        }
        else if (index == 3)
        {
            // Steps 3, 5, 9, 15, 16 and 20 use a named sound that is currently playing as their
            // signal, so they pass only on a frame while that sound is still sounding.
            if (SoundManager.instance.IsPlaying("SkillSelect"))
            {
                index++;
            }
        }
        else if (index == 4)
        {
            if (hotbar.iconsHotbar[0].activeSelf)
            {
                index++;
            }
        }
        else if (index == 5)
        {
            if (SoundManager.instance.IsPlaying("SkillSelect"))
            {
                index++;
            }
        }
        else if (index == 6)
        {
            if (hotbar.iconsHotbar[1].activeSelf)
            {
                index++;
            }
        }
        else if (index == 7)
        {
            // The spawner's collider is on only during this step, and it is switched off as soon
            // as the enemies have spawned.
            if (!spawnerCollider.enabled)
            {
                spawnerCollider.enabled = true;
            }
            if (tutorialSpawnerScript.enemiesSpawned)
            {
                spawnerCollider.enabled = false;
                index++;
            }
        }
        else if (index == 8)
        {
            // Kill counts are compared for equality here and at steps 13 and 18, so a step passes
            // only while the counter holds that exact value.
            if (GameManager.instance.killTracker == 2)
            {
                index++;
            }
        }
        else if (index == 9)
        {
            if (SoundManager.instance.IsPlaying("SkillTreeReset"))
            {
                index++;
            }
        }
        else if (index == 10)
        {
            // Slot 6 and at least one of slots 0–5 must be filled.
            if (hotbar.iconsHotbar[6].activeSelf && (hotbar.iconsHotbar[0].activeSelf || hotbar.iconsHotbar[1].activeSelf || hotbar.iconsHotbar[2].activeSelf || hotbar.iconsHotbar[3].activeSelf || hotbar.iconsHotbar[4].activeSelf || hotbar.iconsHotbar[5].activeSelf))
            {
                index++;
            }
        }
        else if (index == 11)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                // Starts a 10 second wait; step 12 counts it down and also needs spawned enemies.
                timer = 10;
                index++;
            }
        }
        else if (index == 12)
        {
            timer -= Time.deltaTime;
            if (tutorialSpawnerScript.enemiesSpawned && timer < 0)
            {
                index++;
            }
        }
        else if (index == 13)
        {
            if (GameManager.instance.killTracker == 4)
            {
                timer = 15;
                index++;
            }
        }
        else if (index == 14)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                index++;
            }
        }
        else if (index == 15)
        {
            if (SoundManager.instance.IsPlaying("SkillTreeReset"))
            {
                index++;
            }
        }
        else if (index == 16)
        {
            if (skillTree.skillPoints == 0 && SoundManager.instance.IsPlaying("SkilltreeClose"))
            {
                index++;
            }
        }
        else if (index == 17)
        {
            if (tutorialSpawnerScript.closeGates)
            {
                index++;
            }
        }
        else if (index == 18)
        {
            if (GameManager.instance.killTracker == numberOfKillsAfterFirstRoom)
            {
                timer = 7;
                index++;
            }
        }
        else if (index == 19)
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                index++;
            }
        }
        else if (index == 20)
        {
            if (SoundManager.instance.IsPlaying("Customer") || SoundManager.instance.IsPlaying("ShopEntry"))
            {
                index++;
            }
        }
        else if (index == 21)
        {
            if (optionsCanvas.activeSelf)
            {
                soundTimer = 0;
                timer = 20;
                index++;
            }
        }
        else if (index == 22)
        {
            // Step 22 starts with timer at 20. It counts down silently to 10, then shows fireworks
            // for the last 10 seconds.
            if (timer >= 10 && timer < 50)
            {
                timer -= Time.deltaTime;
            }
            else if (timer <= 10)
            {
                // The fireworks move each frame to a random spot above the last prompt. Integer
                // Random.Range excludes its maximum, so x offsets run -5 to 4 and z offsets run -4
                // to 3.
                ps.transform.position = tutorialTexts[22].transform.position + new Vector3(Random.Range(-5, 5), 5, Random.Range(-4, 4));
                if (!ps.isPlaying)
                {
                    ps.Play();
                    startPitch = 1f;
                }
                timer -= Time.deltaTime;
                soundTimer -= Time.deltaTime;
                // While the particles play, a firework sound fires every 0.4 seconds with pitch
                // rising by 0.1 each time. That is about 25 sounds, from pitch 1 up to roughly
                // 3.4.
                if (soundTimer <= 0 && ps.isPlaying)
                {
                    StartCoroutine(SoundManager.instance.PlayClipAtPositionWithDelayAndChangePitch("Fireworks", ps.transform.position, 0, startPitch));
                    startPitch += 0.1f;
                    soundTimer = 0.4f;
                }
            }
            // When timer drops below zero, a final explosion plays at the player and the tutorial
            // removes itself.
            if (timer < 0)
            {
                soundTimer = 20;
                SoundManager.instance.PlayClipAtPosition("FinalExplosion", GameManager.instance.playerGo.transform.position);
                timer = 50;
                Destroy(gameObject);
            }
        }
    }
}
