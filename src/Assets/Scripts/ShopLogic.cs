/*
 * Sells equipment from nine buttons: three tiers each of helmet, armor and boots, priced 200, 400
 * and 700 gold. Start wires each button to a purchase method once. Every purchase method checks
 * the matching Inventory list and the player's gold from GameManager. On success it spawns the
 * tier's prefab at the player's position, updates Gold and plays a randomly chosen purchase sound;
 * otherwise it plays NoMoney. The methods share only nextChoice, which each call overwrites before
 * reading.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopLogic : MonoBehaviour
{
    /// <summary>
    /// Buttons carry the suffix none, 1 or 2 for tiers one to three. Each button pairs with the
    /// prefab of the same suffix and with the price of 200, 400 or 700.
    /// </summary>
    [Header("HelmetButtons")]
    [SerializeField]
    Button _btnHelmet;
    [Header("HelmetButtons")]
    [SerializeField]
    Button _btnHelmet1;
    [Header("HelmetButtons")]
    [SerializeField]
    Button _btnHelmet2;
    [Header("ArmorButtons")]
    [SerializeField]
    Button _btnArmor;
    [Header("ArmorButtons")]
    [SerializeField]
    Button _btnArmor1;
    [Header("ArmorButtons")]
    [SerializeField]
    Button _btnArmor2;
    [Header("BootsButtons")]
    [SerializeField]
    Button _btnBoots;
    [Header("BootsButtons")]
    [SerializeField]
    Button _btnBoots1;
    [Header("BootsButtons")]
    [SerializeField]
    Button _btnBoots2;

    /// <summary>
    /// Tier prefabs that a purchase instantiates at the player's current position with identity
    /// rotation.
    /// </summary>
    [Header("HelmetObjects")]
    [SerializeField]
    GameObject Helmet;

    [Header("HelmetObjects")]
    [SerializeField]
    GameObject Helmet1;

    [Header("HelmetObjects")]
    [SerializeField]
    GameObject Helmet2;

    [Header("ArmorObjects")]
    [SerializeField]
    GameObject Armor;

    [Header("ArmorObjects")]
    [SerializeField]
    GameObject Armor1;

    [Header("ArmorObjects")]
    [SerializeField]
    GameObject Armor2;

    [Header("BootsObjects")]
    [SerializeField]
    GameObject Boots;

    [Header("BootsObjects")]
    [SerializeField]
    GameObject Boots1;

    [Header("BootsObjects")]
    [SerializeField]
    GameObject Boots2;

    /// <summary>
    /// The helmItems, armorItems and bootsItems lists gate purchases: a slot can be bought only
    /// while its list is empty.
    /// </summary>
    [Header("InventarReferenz")]
    [SerializeField]
    Inventory _Inventory;

    /// <summary>
    /// Holds the latest random roll that picks purchase sounds; it is set and read within the same
    /// purchase call.
    /// </summary>
    [Header("Phrase Randomizer")]
    int nextChoice;

    /// <summary>
    /// Each listener is added once here, so one click starts one purchase attempt.
    /// </summary>
    private void Start()
    {
        _btnHelmet.onClick.AddListener(BuyFirstHelmet);
        _btnHelmet1.onClick.AddListener(BuySecondHelmet);
        _btnHelmet2.onClick.AddListener(BuyThirdHelmet);

        _btnArmor.onClick.AddListener(BuyFirstArmor);
        _btnArmor1.onClick.AddListener(BuySecondArmor);
        _btnArmor2.onClick.AddListener(BuyThirdArmor);

        _btnBoots.onClick.AddListener(BuyFirstBoots);
        _btnBoots1.onClick.AddListener(BuySecondBoots);
        _btnBoots2.onClick.AddListener(BuyThirdBoots);
    }

    /// <summary>
    /// The purchase needs an empty helmItems list and at least 200 gold; exactly 200 passes the
    /// check. NoMoney plays whether the slot is taken or the gold is short.
    /// </summary>
    void BuyFirstHelmet()
    {
        if (_Inventory.helmItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 200)
        {
            Instantiate(Helmet, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -200;
            //sound:
            for (int i = 0; i < 1; i++)
            {
                // The int overload of Random.Range excludes the upper bound, so the roll is 0, 1
                // or 2. A roll of 0 (one chance in three) plays BuyNPC, and the other two play
                // BuySound.
                nextChoice = Random.Range(0, 3);
                if (nextChoice == 0)
                {
                    SoundManager.instance.PlaySound("BuyNPC");
                }
                else
                {
                    SoundManager.instance.PlaySound("BuySound");
                }
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Same gate as the first helmet, with 400 gold required.
    /// </summary>
    void BuySecondHelmet()
    {
        if (_Inventory.helmItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 400)
        {
            Instantiate(Helmet1, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -400;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Needs 700 gold and an empty helmet list; for example, 650 gold fails and plays NoMoney.
    /// </summary>
    void BuyThirdHelmet()
    {
        if (_Inventory.helmItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 700)
        {
            Instantiate(Helmet2, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -700;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Armor purchases check only armorItems, so an owned helmet does not block buying armor.
    /// </summary>
    void BuyFirstArmor()
    {
        if (_Inventory.armorItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 200)
        {
            Instantiate(Armor, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -200;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Second armor tier: an empty armorItems list and at least 400 gold.
    /// </summary>
    void BuySecondArmor()
    {
        if (_Inventory.armorItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 400)
        {
            Instantiate(Armor1, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -400;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Third armor tier: an empty armorItems list and at least 700 gold.
    /// </summary>
    void BuyThirdArmor()
    {
        if (_Inventory.armorItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 700)
        {
            Instantiate(Armor2, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -700;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Boots purchases check only bootsItems, starting at 200 gold for the first tier.
    /// </summary>
    void BuyFirstBoots()
    {
        if (_Inventory.bootsItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 200)
        {
            Instantiate(Boots, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -200;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Second boots tier: an empty bootsItems list and at least 400 gold.
    /// </summary>
    void BuySecondBoots()
    {
        if (_Inventory.bootsItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 400)
        {
            Instantiate(Boots1, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -400;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }

    /// <summary>
    /// Third boots tier: an empty bootsItems list and at least 700 gold; any failure plays NoMoney.
    /// </summary>
    void BuyThirdBoots()
    {
        if (_Inventory.bootsItems.Count <= 0 && GameManager.instance.playerStats.Gold >= 700)
        {
            Instantiate(Boots2, GameManager.instance.playerGo.transform.position, Quaternion.identity);
            GameManager.instance.playerStats.Gold = -700;
            //sound:
            nextChoice = Random.Range(0, 6);
            if (nextChoice == 0)
            {
                SoundManager.instance.PlaySound("BuyNPC");
                SoundManager.instance.PlaySound("BuySound");
            }
            else if (nextChoice == 1)
            {
                SoundManager.instance.PlaySound("BuySound");
                SoundManager.instance.PlaySound("Excellent");
            }
            else
            {
                SoundManager.instance.PlaySound("BuySound");
            }
        }
        else
        {
            SoundManager.instance.PlaySound("NoMoney");
        }
    }
}
