/*
 * Holds the player's health, experience, level, gold, defense and skill damage multiplier, and
 * shows them in HUD elements that Awake finds by tag. Start empties the health bars, then a
 * coroutine refills health one point at a time. LateUpdate calls UpdateUIStats every frame to ease
 * the bars toward their current ratios, animate the gold counter, refresh the kill count and check
 * for a level-up. Other code changes stats through the public properties, whose setters add to the
 * stored value, and through TakeDamage, which can mark the player dead in GameManager and start
 * the death animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerStats : MonoBehaviour
{
    #region Private Fields
    private Image hpSlider, expSlider, lipSlider;
    private ParticleSystem ps;
    private TextMeshProUGUI hpText, expText, lvlText, goldText, killsText;
    private Skilltree skillTree;
    #endregion

    #region Attributes
    [SerializeField] private int _hp = 240, _maxHP = 240, _level = 1, skillPointsPerLevel = 5;
    /// <summary>
    /// Assigning to HP, MaxHP, Gold, Level, Defense or Experience adds the assigned amount to the
    /// field rather than replacing it, so writing Gold = 5 grants five gold.
    /// </summary>
    public int HP { get => _hp; set => _hp += value; }
    public int MaxHP { get => _maxHP; set => _maxHP += value; }
    [SerializeField] private Text _hpText;
    [SerializeField] private Text _defText;
    [SerializeField] private Text _skillMulti;
    [SerializeField] private int _gold;
    public int Gold { get => _gold; set => _gold += value; }
    public int Level { get => _level; set => _level += value; }

    #region Defense
    [SerializeField] private float _defense = 5f;
    public float Defense { get => _defense; set => _defense += value; }
    #endregion

    #region Experience
    [SerializeField] private float _exp, _maxExp = 50f, updtateLerpSpeed = 1f;
    public float Experience { get => _exp; set => _exp += value; }
    #endregion

    #region GoldCounter
    [SerializeField] private float goldSpeedTimer = 3f, goldCounterSpeed = 0.045f;
    private float goldStartSpeedTimer = 1f;
    private float goldCounterStartSpeed = 1f;
    #endregion

    private Animator playerAnim;

    #region skillDamageMultiplier
    [SerializeField, Range(1, 100)] private float _skillDmgMultiplier = 1f;
    /// <summary>
    /// The setter stores a percentage as a factor: assigning 150 stores 1.5, which skills then
    /// multiply their damage by.
    /// </summary>
    public float SkillDamageMultiplier { get => _skillDmgMultiplier; set => _skillDmgMultiplier = value / 100; }
    #endregion

    #region Bools
    [Header("Bools")]
    bool updatingGold;
    #endregion
    #endregion

    #region Unity methods
    void Awake()
    {
        hpSlider = GameObject.FindGameObjectWithTag("HpSlider").GetComponent<Image>();
        lipSlider = GameObject.FindGameObjectWithTag("LipSlider").GetComponent<Image>();
        hpText = GameObject.FindGameObjectWithTag("HpText").GetComponent<TextMeshProUGUI>();
        expSlider = GameObject.FindGameObjectWithTag("ExpSlider").GetComponent<Image>();
        expText = GameObject.FindGameObjectWithTag("ExpText").GetComponent<TextMeshProUGUI>();
        killsText = GameObject.FindGameObjectWithTag("KillsText").GetComponent<TextMeshProUGUI>();
        lvlText = GameObject.FindGameObjectWithTag("LvlText").GetComponent<TextMeshProUGUI>();
        goldText = GameObject.FindGameObjectWithTag("GoldText").GetComponent<TextMeshProUGUI>();
        ps = GameObject.FindGameObjectWithTag("LevelUpEffect").GetComponent<ParticleSystem>();
        skillTree = GameObject.FindGameObjectWithTag("SkillTree").GetComponent<Skilltree>();
        playerAnim = GetComponent<Animator>();
        // Registers itself so other scripts reach these stats through
        // GameManager.instance.playerStats; each tag lookup above must find an object, or the
        // GetComponent call on the null result throws.
        GameManager.instance.playerStats = this;
    }

    void Start()
    {
        hpSlider.fillAmount = 0f;
        lipSlider.fillAmount = 0f;
        SetInitValues();

        StartCoroutine(FillUpHP());
    }

    void LateUpdate()
    {
        UpdateUIStats();
    }
    #endregion

    #region Custom methods
    void SetInitValues()
    {
        updatingGold = false;
        _gold = 0;
        goldText.text = _gold.ToString();

        _exp = 0;
        expText.text = (_exp).ToString() + "/" + _maxExp.ToString();

        _defense = 5;
        hpText.text = (_hp).ToString() + "/" + _maxHP.ToString();
    }
    
    IEnumerator FillUpHP()
    {
        // Health restarts at 1 and rises by one point after each 0.02-second wait plus a frame, so
        // 240 HP takes at least about 4.8 seconds to refill.
        _hp = 1;
        while(_hp < _maxHP)
        {
            yield return new WaitForSeconds(0.02f);
            _hp++;
            yield return null;
        }
        StopCoroutine(FillUpHP());
    }
    
    public void UpdateUIStats()
    {
        // The bars ease toward the target ratio, covering deltaTime × updtateLerpSpeed of the
        // remaining gap per frame, about 1.7% at 60 fps with a speed of 1.
        if(CurrentExpValue() != expSlider.fillAmount)
        {
            expSlider.fillAmount = Mathf.Lerp(expSlider.fillAmount, CurrentExpValue(), Time.deltaTime * updtateLerpSpeed);
            expText.SetText(_exp .ToString() + "/" + _maxExp.ToString());
        }

        if (CurrentHPValue() != hpSlider.fillAmount)
        {
            hpSlider.fillAmount = Mathf.Lerp(hpSlider.fillAmount, CurrentHPValue(), Time.deltaTime * updtateLerpSpeed);
            lipSlider.fillAmount = Mathf.Lerp(hpSlider.fillAmount, CurrentHPValue() + 2.5f, Time.deltaTime * updtateLerpSpeed);
            hpText.SetText(_hp.ToString() + "/" + _maxHP.ToString());
        }

        // updatingGold keeps a second counter coroutine from starting while one is still stepping
        // the text toward _gold.
        if (!updatingGold && _gold.ToString() != goldText.text)
        {
            updatingGold = true;
            StartCoroutine(GoldCounterTextAnim());
        }

        if(GameManager.instance.killTracker.ToString() != killsText.text)
        {
            killsText.text = GameManager.instance.killTracker.ToString();
        }

        // Runs every frame and raises at most one level per call, so a large experience gain is
        // spread over several frames.
        IncreaseLevel();

        _hpText.text = MaxHP.ToString();
        _defText.text = Defense.ToString();
        _skillMulti.text = _skillDmgMultiplier.ToString();
    }

    IEnumerator GoldCounterTextAnim()
    {
        // Saves the tuned timer and step delay so they can be restored after this run has sped
        // itself up.
        goldStartSpeedTimer = goldSpeedTimer;
        goldCounterStartSpeed = goldCounterSpeed;
        int gold;
        // The count starts from whatever number the text currently shows, not from a stored
        // previous total.
        int.TryParse(goldText.text, out gold);
        yield return new WaitForSeconds(0.25f);

        if (gold < _gold)
            while (gold < _gold)
            {
                goldText.text = ++gold + "";
                goldSpeedTimer -= Time.deltaTime;
                // Once the timer has run down, each step shortens the delay until it falls below
                // 0.004 seconds, so long counts accelerate.
                if (goldSpeedTimer <= 0 && goldCounterSpeed >= 0.004f)
                {
                    goldCounterSpeed -= Time.deltaTime / 4.7f;
                }
                yield return new WaitForSeconds(goldCounterSpeed);
            }
            else if (gold > _gold)
            {
                while (gold > _gold)
                {
                    goldText.text = --gold + "";
                    goldSpeedTimer -= Time.deltaTime;
                    // Counting down shortens the delay on every step, with no lower bound like the
                    // one used when counting up.
                    goldCounterSpeed -= Time.deltaTime;
                    yield return new WaitForSeconds(goldCounterSpeed);
                }
            }

        // Clearing the flag and restoring the timing lets the next change start again at the
        // configured speed.
        updatingGold = false;
        goldSpeedTimer = goldStartSpeedTimer;
        goldCounterSpeed = goldCounterStartSpeed;
    }

    private float CurrentExpValue()
    {
        return _exp / _maxExp;
    }
    private float CurrentHPValue()
    {
        // The cast to float keeps integer division from rounding the ratio to 0 or 1.
        return (float)_hp / _maxHP;
    }

    public void IncreaseLevel()
    {
        if(_exp >= _maxExp)
        {
            // Experience above the threshold carries over: with 60 of 50, level 2 starts at 10.
            float restExp = _exp;

            _exp = 0;
            _level++;

            
            _exp = restExp - _maxExp;
            // At level 2 the new threshold is 100·2·2·0.5/5 = 40 experience.
            _maxExp = 100 * _level * _level * 0.5f / 5f;

            // Through the adding setter this raises max HP by 100·L²/2/40 in integer math, for
            // example 5 at level 2 and 11 at level 3.
            MaxHP = 100 * _level * _level / 2 / 40;

            skillTree.skillPoints += skillPointsPerLevel;

            // A level-up restores full health after the max HP increase.
            _hp = _maxHP;

            lvlText.SetText(_level.ToString());

            ps.transform.position = GameManager.instance.playerGo.transform.position + Vector3.up / 4;
            ps.Play();

            SoundManager.instance.PlaySound("LevelUp");
        }
    }

    public void TakeDamage(float damage)
    {
        if (!GameManager.instance.playerIsDead)
        {
            // Only a defense of exactly 10, 15 or 25 cuts damage, by that percent; any other
            // value, including the starting 5, leaves it unchanged.
            switch (_defense)
            {
                case 10:
                    damage -= (damage * 0.10f);
                    break;

                case 15:
                    damage -= (damage * 0.15f);
                    break;

                case 25:
                    damage -= (damage * 0.25f);
                    break;

                default:
                    break;
            }
            // The reduced damage is truncated toward zero, so 9.9 removes 9 HP.
            _hp -= (int)damage;
            if (_hp <= 0)
            {
                GameManager.instance.playerIsDead = true;
                Death();
            }
        }
    }

    void Death()
    {
        // Negative health is set to zero, the value Projectile checks before applying another hit.
        _hp = 0;

        // Stops the body's motion and switches the animator from moving to its death state.
        this.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerAnim.SetBool("isMoving", false);
        playerAnim.SetBool("isDead", true);
    }
    #endregion
}
