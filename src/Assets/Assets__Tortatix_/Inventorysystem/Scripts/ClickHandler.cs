/*
 * Slot button handler: each click method reads the item held by the ItemDragHandler on the child
 * named ItemImage. If there is one, it removes that item from the matching helm, armor or boots
 * list of the inventory and plays BuySound; if the slot is empty, it plays NoMoney instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickHandler : MonoBehaviour
{
    [SerializeField]
    Inventory _Inventory;
    Button _button;
    /// <summary>
    /// Caches the Button so that FadeToColor can reuse the fade duration set on the button.
    /// </summary>
    void Awake()
    {
        _button = GetComponent<Button>();
        
        
    }
    void FadeToColor(Color color)
    {
        GetComponent<Graphic>().CrossFadeColor(color, _button.colors.fadeDuration, true, true);
    }
    /// <summary>
    /// Looked up again on every read, so it returns whatever item the drag handler holds at the
    /// moment of the click.
    /// </summary>
    private IInventoryItem attachedItem
    {
        get
        {
            var itemDragHandler = gameObject.transform.Find("ItemImage").GetComponent<ItemDragHandler>();
            return itemDragHandler.Item;
        }
    }
    public void OnHelmItemClicked()
    {
        var item = attachedItem;
        // The two checks below exclude each other because item is read once into a local.
        if (item != null)
        {
            _Inventory.RemoveHelmItem(item);
            Debug.Log("Not Empty");
            SoundManager.instance.PlaySound("BuySound");
        }
        if (item == null)
        {
            Debug.Log("Empty");
            SoundManager.instance.PlaySound("NoMoney");
        }
    }
    public void OnArmorItemClicked()
    {
        var item = attachedItem;
        if (item != null)
        {
            _Inventory.RemoveArmorItem(item);
            Debug.Log("Not Empty");
            SoundManager.instance.PlaySound("BuySound");
        }
        if (item == null)
        {
            Debug.Log("Empty");
            SoundManager.instance.PlaySound("NoMoney");
        }
    }
    public void OnBootsItemClicked()
    {
        var item = attachedItem;
        if (item != null)
        {
            _Inventory.RemoveBootsItem(item);
            Debug.Log("Not Empty");
            SoundManager.instance.PlaySound("BuySound");
        }
        if (item == null)
        {
            Debug.Log("Empty");
            SoundManager.instance.PlaySound("NoMoney");
        }
    }
}
