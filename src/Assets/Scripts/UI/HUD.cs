/*
 * Mirrors Inventory changes in three slot panels: "PlayerInv" for helms, "PlayerInv(1)" for armor
 * and "PlayerInv(2)" for boots. Start subscribes to all six Inventory events, so Inventory must be
 * assigned. An added item fills the first empty slot image in its panel, stores the item in that
 * image's ItemDragHandler and hides the panel's example image. A removed item is found by the drag
 * handler that holds it. That slot is then cleared and the example image shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    [Header("ExampleImages")]
    [SerializeField] private GameObject ExampleImage;
    [Header("ExampleImages")]
    [SerializeField] private GameObject ExampleImage1;
    [Header("ExampleImages")]
    [SerializeField] private GameObject ExampleImage2;
    /// <summary>
    /// The Inventory whose events drive every slot update here.
    /// </summary>
    [SerializeField] private Inventory Inventory;


    private void Start()
    {
        Inventory.HelmItemAdded += Inventory_HelmItemAdded;
        Inventory.ArmorItemAdded += Inventory_ArmorItemAdded;
        Inventory.BootsItemAdded += Inventory_BootsItemAdded;
        Inventory.HelmItemRemoved += Inventory_HelmItemRemoved;
        Inventory.ArmorItemRemoved += Inventory_ArmorItemRemoved;
        Inventory.BootsItemRemoved += Inventory_BootsItemRemoved;
    }

   private void Inventory_HelmItemAdded(object sender, InventoryEventArgs e)
    {
        // Iterates the direct children of "PlayerInv". Each slot's image sits two levels down, at
        // the first child of its first child.
        foreach (Transform slot in transform.Find("PlayerInv"))
        {
            var image = slot.GetChild(0).GetChild(0);
            var img = image.GetComponent<Image>();
            var itemDragHandler = image.GetComponent<ItemDragHandler>();

            // A disabled Image means the slot is empty, so the item goes into the first empty slot
            // in child order.
            if (!img.enabled)
            {
                img.enabled = true;

                // The sprite is assigned only when it differs.
                if (img.sprite != e.Item.Image)
                {
                    img.sprite = e.Item.Image;
                }
                // Recording the item here lets Inventory_HelmItemRemoved find this slot later.
                itemDragHandler.Item = e.Item;
                ExampleImage.SetActive(false);
                // Stops after one slot, so one item fills one image. If every image is already
                // enabled, nothing changes.
                break;
            }
        }
    }

    private void Inventory_ArmorItemAdded(object sender, InventoryEventArgs e)
    {
        // Armor uses the "PlayerInv(1)" panel with the same empty-slot search as the helm handler.
        foreach (Transform slot in transform.Find("PlayerInv(1)"))
        {
            var image = slot.GetChild(0).GetChild(0);
            var img = image.GetComponent<Image>();
            var itemDragHandler = image.GetComponent<ItemDragHandler>();

            if (!img.enabled)
            {
                img.enabled = true;

                if (img.sprite != e.Item.Image)
                {
                    img.sprite = e.Item.Image;
                }
                itemDragHandler.Item = e.Item;
                // Hides the armor panel's example image once a real item is shown.
                ExampleImage1.SetActive(false);
                break;
            }
        }
    }

    private void Inventory_BootsItemAdded(object sender, InventoryEventArgs e)
    {
        // Boots use "PlayerInv(2)" and ExampleImage2. Otherwise this is the same as the other add
        // handlers.
        foreach (Transform slot in transform.Find("PlayerInv(2)"))
        {
            var image = slot.GetChild(0).GetChild(0);
            var img = image.GetComponent<Image>();
            var itemDragHandler = image.GetComponent<ItemDragHandler>();

            if (!img.enabled)
            {
                img.enabled = true;

                if (img.sprite != e.Item.Image)
                {
                    img.sprite = e.Item.Image;
                }
                itemDragHandler.Item = e.Item;
                ExampleImage2.SetActive(false);
                break;
            }
        }
    }


    private void Inventory_HelmItemRemoved(object sender, InventoryEventArgs e)
    {
        foreach (Transform slot in transform.Find("PlayerInv"))
        {
            var image = slot.GetChild(0).GetChild(0);
            var img = image.GetComponent<Image>();
            var itemDragHandler = image.GetComponent<ItemDragHandler>();

            // Finds the slot whose drag handler holds this exact item. Empty slots hold null and
            // never match.
            if (e.Item.Equals(itemDragHandler.Item))
            {
                img.enabled = false;
                img.sprite = null;
                itemDragHandler.Item = null;
                // Shows the placeholder again once the helm slot is cleared.
                ExampleImage.SetActive(true);
                break;
            }
        }
    }
        private void Inventory_ArmorItemRemoved(object sender, InventoryEventArgs e)
        {
            foreach (Transform slot in transform.Find("PlayerInv(1)"))
            {
                var image = slot.GetChild(0).GetChild(0);
                var img = image.GetComponent<Image>();
                var itemDragHandler = image.GetComponent<ItemDragHandler>();

                // Matches the armor slot by the item stored when it was added.
                if (e.Item.Equals(itemDragHandler.Item))
                {
                    img.enabled = false;
                    img.sprite = null;
                    itemDragHandler.Item = null;
                    // Restores the armor placeholder after clearing the image, the sprite and the
                    // stored item.
                    ExampleImage1.SetActive(true);
                    break;
                }
            }
        }

        private void Inventory_BootsItemRemoved(object sender, InventoryEventArgs e)
        {
            foreach (Transform slot in transform.Find("PlayerInv(2)"))
            {
                var image = slot.GetChild(0).GetChild(0);
                var img = image.GetComponent<Image>();
                var itemDragHandler = image.GetComponent<ItemDragHandler>();

                // Matches the boots slot by the stored item. If no slot holds it, nothing changes.
                if (e.Item.Equals(itemDragHandler.Item))
                {
                    img.enabled = false;
                    img.sprite = null;
                    itemDragHandler.Item = null;
                    // Restores the boots placeholder. It and the cleared slot appear together.
                    ExampleImage2.SetActive(true);
                    break;
                }
            }
        }
}
