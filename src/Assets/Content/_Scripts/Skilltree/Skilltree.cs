/*
 * Holds the skill point pool and, for each skill, its unlock state, cost text and grey overlay.
 * skillClick spends points to unlock a skill, ResetSkilltree refunds every unlocked skill and
 * clears the hotbar, and Update copies the point total to its text every frame. Hotbar reads
 * skillUnlocked to decide which skills may be selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skilltree : MonoBehaviour
{

    [Header("Remember there is a skill 0.")]

    public Text[] skillCostText = new Text[6];

    public GameObject[] frame = new GameObject[6];

    public GameObject[] grey = new GameObject[6];

    [SerializeField]
    private int[] skillCost = new int[6];

    [Header("Don't turn any Skill Unlocked on true!")]

    public bool[] skillUnlocked = new bool[6];
    public Hotbar hB;


    public int skillPoints;
    public Text skillPointWindowText;


    private void Awake()
    {
        // Loops over skillCostText, so skillCost must be at least as long.
        for(int i = 0; i < skillCostText.Length; i++)
        {
            skillCostText[i].text = skillCost[i].ToString();
        }
    }

    private void Update()
    {
        skillPointWindowText.text = skillPoints.ToString();
    }

    public void ResetSkilltree()
    {
        SoundManager.instance.PlaySoundAlways("SkillTreeReset");

        for (int i = 0; i < skillUnlocked.Length; i++)
        {
            if (skillUnlocked[i] == true)
            {
                skillCostText[i].text = skillCost[i].ToString();
                grey[i].SetActive(true);
                // Example: two unlocked skills costing 2 and 3, with 1 point left, bring the total
                // back to 6.
                skillPoints += skillCost[i];

                skillUnlocked[i] = false;

                // DeselectAll and DeEquipAll run once per unlocked skill; repeated calls leave the
                // same empty hotbar.
                hB.DeselectAll();
                hB.DeEquipAll();
            }
        }
    }

    public void skillClick(int skillID)
    {
        if(skillCost[skillID] <= skillPoints && skillUnlocked[skillID] == false)
        {
            SoundManager.instance.PlaySoundAlways("SkillUnlock");


            skillCostText[skillID].text = "";
            grey[skillID].SetActive(false);
            skillPoints -= skillCost[skillID];

            skillUnlocked[skillID] = true;
        }
        else
        {
            // Clicking a skill that is already unlocked makes no sound; only a locked skill
            // without enough points plays the blocked sound.
            if(skillUnlocked[skillID] == false)
            {
                SoundManager.instance.PlaySoundAlways("SkillBlocked");
            }
        }
    }
}
