using UnityEngine;
using UnityEngine.UI;

public class InventoryOnAndOff : MonoBehaviour
{
    [SerializeField] private GameObject _Inventory;
    [SerializeField] private GameObject _Inventory1;
    [SerializeField] private GameObject _Inventory2;
    [SerializeField] private Button _Button;
    bool inventoryClosed = false, inventoryOpen = false;
    GameObject pauseCanvas;

    void Awake()
    {
        // The pause canvas is the first child of the object tagged "OptionsUI". That object must
        // exist in the scene, or Awake throws.
        pauseCanvas = GameObject.FindGameObjectWithTag("OptionsUI").transform.GetChild(0).gameObject;
    }

    public void Start()
    {
        _Button.onClick.AddListener(TaskOnClick);
        inventoryClosed = true;
        inventoryOpen = false;
    }

    private void Update()
    {
        // Opening is blocked while the pause canvas is showing.
        if (inventoryClosed)
            if (Input.GetKeyDown(KeyCode.I) && !pauseCanvas.activeSelf)
        {
            _Inventory1.SetActive(true);
                _Inventory2.SetActive(true);
                _Inventory.SetActive(true);
            inventoryClosed = false;
            inventoryOpen = true;
            SoundManager.instance.PlaySound("InventoryOn");
        }
        if((Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.I) && !SoundManager.instance.IsPlaying("InventoryOn")) && inventoryOpen)
        {
                _Inventory.SetActive(false);
                _Inventory1.SetActive(false);
                _Inventory2.SetActive(false);
            inventoryClosed = true;
            inventoryOpen = false;
            SoundManager.instance.PlaySound("InventoryOff");
        }
    }
    /// <summary>
    /// Button handler that always closes the panels and plays the closing sound, even if they were
    /// already closed.
    /// </summary>
    void TaskOnClick()
    {
            _Inventory.SetActive(false);
            _Inventory1.SetActive(false);
            _Inventory2.SetActive(false);
        inventoryClosed = true;
        inventoryOpen = false;
        SoundManager.instance.PlaySound("InventoryOff");
    }
}
