/*
 * Tracks which unlocked skill is selected in the skill tree and assigns it to numbered hotbar
 * slots, copying its icon sprite and colour. TrySelectSkill sets currentSelected and the selection
 * frame, and EquipSkillSlot or EquipDogeSkillSlot then store that id in skillSlot, which
 * SkillActivation reads to fire skills. Equipping is refused while the cooldown flag is set, and a
 * value of -1 in skillSlot marks an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hotbar : MonoBehaviour
{
    [Header("Wichtig für EquipSkillSlot.")]

    public GameObject[] iconsSkill = new GameObject[6];

    public GameObject[] iconsHotbar = new GameObject[9];

    public GameObject[] frameHotbar = new GameObject[9];


    [Header("Wichtig für TrySelectSkill.")]

    public GameObject[] frame = new GameObject[6];

    public GameObject[] selectFrame = new GameObject[6];

    [SerializeField]
    private bool[] IsSelected = new bool[6];
    public Skilltree sT;


    [Header("Ist ein Array, so Slot 1 ist Element 0.")]

    public int[] skillSlot = new int[6];
    public bool cooldown;

    private int currentSelected;

    private bool oneSelected;

    private bool reselectPreventer;


    void Awake()
    {
        // Every slot starts empty (-1), whatever the inspector holds.
        for(int i = 0; i < skillSlot.Length; i++)
        {
            skillSlot[i] = -1;
        }
    }

    public void DeselectAll()
    {
        for (int i = 0; i < IsSelected.Length; i++)
        {
            if (IsSelected[i] == true)
            {
                oneSelected = false;

                IsSelected[i] = false;
                selectFrame[i].SetActive(false);
            }
        }
    }
    public void EquipSkillSlot(int slotNumber)
    {
        // Skills 4, 5, 6 and 13 are excluded here; they can only be placed in the Q-key slot
        // through EquipDogeSkillSlot.
        if (oneSelected == true && cooldown == false && currentSelected != 4 && currentSelected != 5 && currentSelected != 6 && currentSelected != 13)
        {
            SoundManager.instance.PlaySoundAlways("SkillEquip");

            // Must run before the assignment. If the skill already sits in another slot, that slot
            // takes this slot's old content, so the two swap. Example: with skill 2 in slot 1 and
            // slot 3 empty, equipping skill 2 to slot 3 leaves slot 1 at -1 with its icon hidden.
            CheckForOtherSkills(slotNumber - 1);

            skillSlot[slotNumber - 1] = currentSelected;


            iconsHotbar[slotNumber - 1].GetComponent<Image>().sprite = iconsSkill[currentSelected].GetComponent<Image>().sprite;
            iconsHotbar[slotNumber - 1].GetComponent<Image>().color = iconsSkill[currentSelected].GetComponent<Image>().color;
            iconsHotbar[slotNumber - 1].SetActive(true);
        }
    }
    public void EquipDogeSkillSlot()
    {
        if (oneSelected == true && cooldown == false)
        {
            SoundManager.instance.PlaySoundAlways("SkillEquip");

            if (currentSelected == 4 || currentSelected == 5 || currentSelected == 6 || currentSelected == 13)
            {
                skillSlot[6] = currentSelected;

                iconsHotbar[6].GetComponent<Image>().sprite = iconsSkill[currentSelected].GetComponent<Image>().sprite;
                iconsHotbar[6].GetComponent<Image>().color = iconsSkill[currentSelected].GetComponent<Image>().color;
                iconsHotbar[6].transform.parent.gameObject.SetActive(true);
                iconsHotbar[6].transform.gameObject.SetActive(true);
            }
        }
    }

    public void TrySelectSkill(int skillID)
    {
        if (oneSelected == true)
        {
            // Clicking the skill that is already selected sets reselectPreventer, so the click
            // deselects instead of reselecting. The flag is cleared again at the end of the call.
            if (IsSelected[skillID] == true)
            {
                reselectPreventer = true;
            }

            DeselectAll();
        }

        if (sT.skillUnlocked[skillID] == true && reselectPreventer == false)
        {
            // The select sound is skipped while the unlock sound is still playing, so the two
            // don't overlap.
            if (SoundManager.instance.IsPlaying("SkillUnlock") == false)
            {
                SoundManager.instance.PlaySoundAlways("SkillSelect");
            }

            currentSelected = skillID;
            oneSelected = true;

            IsSelected[skillID] = true;
            selectFrame[skillID].SetActive(true);
        }
        else
        {
            SoundManager.instance.PlaySoundAlways("SkillUnSelect");
        }

        reselectPreventer = false;

    }

    private void CheckForOtherSkills(int slot)
    {
        for (int i = 0; i < skillSlot.Length; i++)
        {
            if (skillSlot[i] == currentSelected)
            {
                // When the target slot was empty, the old slot becomes empty as well and its icon
                // is hidden.
                if (skillSlot[slot] == - 1)
                {
                    iconsHotbar[i].SetActive(false);
                }

                skillSlot[i] = skillSlot[slot];

                iconsHotbar[i].GetComponent<Image>().sprite = iconsHotbar[slot].GetComponent<Image>().sprite;
                iconsHotbar[i].GetComponent<Image>().color = iconsHotbar[slot].GetComponent<Image>().color;
            }
        }
    }

    public void DeEquipAll()
    {
        for(int i = 0; i < skillSlot.Length; i++)
        {
            skillSlot[i] = -1;

            iconsHotbar[i].SetActive(false);
        }

        // The Q-key slot's parent container is hidden too, mirroring how EquipDogeSkillSlot shows
        // it.
        iconsHotbar[6].transform.parent.gameObject.SetActive(false);
    }
}
