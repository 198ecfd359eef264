/*
 * Turns number-key and Q presses into either equipping or casting skills, depending on whether the
 * skill tree is open. Each hotbar slot has its own countdown in slottimer, shown as whole seconds
 * in cooldownText. Casting a slot enables the skill object whose id is stored in Hotbar.skillSlot
 * and sets that slot's timer from the per-skill cooldown. Every cast also applies a global
 * cooldown to the other occupied slots, and any running timer sets Hotbar.cooldown, which blocks
 * equipping. Nothing runs during cinematic scenes or after the player or boss has died.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillActivation : MonoBehaviour
{
    [Header("FirstElement = Skill 0. etc.")]

    public GameObject[] skill = new GameObject[0];

    [SerializeField]
    private float globalCooldown;
    [SerializeField]
    private float[] cooldown = new float[0];

    [SerializeField]
    private float[] slottimer = new float[6];

    public Text[] cooldownText = new Text[5];

    public Hotbar hB;
    public OaCSkilltree oCST;
    private float allTimer;

    public float GlobalCooldownProperty
    { get => globalCooldown; set => globalCooldown = value; }

    public float[] CooldownList { get => cooldown;}

    // Update is called once per frame
    void Update()
    {
        // The timers freeze during cinematics because this return comes before the countdown.
        if (CameraController.cinematicSceneEnabled == true || CameraController.bossCinematicSceneEnabled)
        {
            return;
        }

        if(!GameManager.instance.playerIsDead && !GameManager.instance.bossIsDead)
        {
            //Ist per Array für alle Skillslots gültig. Achte beim abändern auf die Slotnummer => element 0 würde dann Timer 1 heißen.
            for (int i = 0; i < slottimer.Length; i++)
            {
                if(slottimer[i] > 0)
                {
                    slottimer[i] -= Time.deltaTime;

                    // The int cast truncates, so 2.7 s left shows as 2 and the final part-second
                    // shows 0.
                    cooldownText[i].text = ((int)slottimer[i]).ToString();
                }
                else
                {
                    cooldownText[i].text = "";
                }
            }

            // A positive sum means at least one slot is still counting down, which marks the
            // hotbar as on cooldown.
            allTimer = slottimer[0] + slottimer[1] + slottimer[2] + slottimer[3] + slottimer[4] + slottimer[5];

            if (allTimer <= 0)
            {
                hB.cooldown = false;
            }
            else
            {
                hB.cooldown = true;
            }
            
            //Keyshortcuts

            //Die Zahlen (Hotbar-Slots) zum equipen der Skills.
            if (oCST.IsOpen)
            {
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    hB.EquipSkillSlot(1);
                }
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    hB.EquipSkillSlot(2);
                }
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    hB.EquipSkillSlot(3);
                }
                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    hB.EquipSkillSlot(4);
                }
                if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    hB.EquipSkillSlot(5);
                }
                if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    hB.EquipSkillSlot(6);
                }

                //Equipen des doge Skills
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    hB.EquipDogeSkillSlot();
                }
            }

            else
            {
                //Ohne If schon spammbar

                if (Input.GetKeyDown(KeyCode.Alpha1) && slottimer[0] <= 0)
                {
                    if (hB.skillSlot[0] != -1)
                    {
                        // The timer is set before GlobalCooldown runs, and GlobalCooldown only
                        // raises timers at or below the global value, so this slot keeps its own
                        // longer cooldown. Example: with cooldown 8 and global 1, this slot gets 8
                        // and every other occupied, ready slot gets 1.
                        slottimer[0] = cooldown[hB.skillSlot[0]];

                        skill[hB.skillSlot[0]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[0] + ". Skill wurde abgefeuert.");


                        GlobalCooldown();
                    }
                }
                if (Input.GetKeyDown(KeyCode.Alpha2) && slottimer[1] <= 0)
                {
                    if (hB.skillSlot[1] != -1)
                    {
                        slottimer[1] = cooldown[hB.skillSlot[1]];

                        skill[hB.skillSlot[1]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[1] + ". Skill wurde abgefeuert.");

                        GlobalCooldown();
                    }
                }
                if (Input.GetKeyDown(KeyCode.Alpha3) && slottimer[2] <= 0)
                {
                    if (hB.skillSlot[2] != -1)
                    {
                        slottimer[2] = cooldown[hB.skillSlot[2]];

                        skill[hB.skillSlot[2]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[2] + ". Skill wurde abgefeuert.");

                        GlobalCooldown();
                    }
                }
                if (Input.GetKeyDown(KeyCode.Alpha4) && slottimer[3] <= 0)
                {
                    if (hB.skillSlot[3] != -1)
                    {
                        slottimer[3] = cooldown[hB.skillSlot[3]];

                        skill[hB.skillSlot[3]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[3] + ". Skill wurde abgefeuert.");

                        GlobalCooldown();
                    }
                }
                if (Input.GetKeyDown(KeyCode.Alpha5) && slottimer[4] <= 0)
                {
                    if (hB.skillSlot[4] != -1)
                    {
                        slottimer[4] = cooldown[hB.skillSlot[4]];

                        skill[hB.skillSlot[4]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[4] + ". Skill wurde abgefeuert.");

                        GlobalCooldown();
                    }
                }
                if (Input.GetKeyDown(KeyCode.Alpha6) && slottimer[5] <= 0)
                {
                    if (hB.skillSlot[5] != -1)
                    {
                        slottimer[5] = cooldown[hB.skillSlot[5]];

                        skill[hB.skillSlot[5]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[5] + ". Skill wurde abgefeuert.");

                        GlobalCooldown();
                    }
                }
                // Q fires whatever skill sits in the slot at index 6.
                if (Input.GetKeyDown(KeyCode.Q) && slottimer[6] <= 0)
                {
                    if (hB.skillSlot[6] != -1)
                    {
                        slottimer[6] = cooldown[hB.skillSlot[6]];

                        skill[hB.skillSlot[6]].SetActive(true);
                        Debug.Log("Der " + hB.skillSlot[6] + ". Skill wurde abgefeuert.");

                        GlobalCooldown();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises each occupied slot's timer to at least globalCooldown and never shortens one. Empty
    /// slots are skipped, so their text stays blank. Example: with global 1.5, a slot at 0.4 goes
    /// to 1.5 and a slot at 3 stays at 3.
    /// </summary>
    private void GlobalCooldown()
    {
        for (int i = 0; i < slottimer.Length; i++)
        {
            if(hB.skillSlot[i] != -1)
            {
                if (slottimer[i] <= globalCooldown)
                {
                    slottimer[i] = globalCooldown;
                }
            }
        }
    }
}
