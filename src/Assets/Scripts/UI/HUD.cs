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
    [SerializeField] private Inventory Inventory;


    private void Start()
    {
        Inventory.ItemAdded += Inventory_ItemAdded;
        Inventory.ItemAdded1 += Inventory_ItemAdded1;
        Inventory.ItemAdded2 += Inventory_ItemAdded2;
        Inventory.ItemRemoved += Inventory_ItemRemoved;
        Inventory.ItemRemoved1 += Inventory_ItemRemoved1;
        Inventory.ItemRemoved2 += Inventory_ItemRemoved2;
    }

   private void Inventory_ItemAdded(object sender, InventoryEventArgs e)
    {
        foreach (Transform slot in transform.Find("PlayerInv"))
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
                ExampleImage.SetActive(false);
                break;
            }
        }
    }

    private void Inventory_ItemAdded1(object sender, InventoryEventArgs e)
    {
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
                ExampleImage1.SetActive(false);
                break;
            }
        }
    }

    private void Inventory_ItemAdded2(object sender, InventoryEventArgs e)
    {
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


    private void Inventory_ItemRemoved(object sender, InventoryEventArgs e)
    {
        foreach (Transform slot in transform.Find("PlayerInv"))
        {
            var image = slot.GetChild(0).GetChild(0);
            var img = image.GetComponent<Image>();
            var itemDragHandler = image.GetComponent<ItemDragHandler>();

            if (e.Item.Equals(itemDragHandler.Item))
            {
                img.enabled = false;
                img.sprite = null;
                itemDragHandler.Item = null;
                ExampleImage.SetActive(true);
                break;
            }
        }
    }
        private void Inventory_ItemRemoved1(object sender, InventoryEventArgs e)
        {
            foreach (Transform slot in transform.Find("PlayerInv(1)"))
            {
                var image = slot.GetChild(0).GetChild(0);
                var img = image.GetComponent<Image>();
                var itemDragHandler = image.GetComponent<ItemDragHandler>();

                if (e.Item.Equals(itemDragHandler.Item))
                {
                    img.enabled = false;
                    img.sprite = null;
                    itemDragHandler.Item = null;
                    ExampleImage1.SetActive(true);
                    break;
                }
            }
        }

        private void Inventory_ItemRemoved2(object sender, InventoryEventArgs e)
        {
            foreach (Transform slot in transform.Find("PlayerInv(2)"))
            {
                var image = slot.GetChild(0).GetChild(0);
                var img = image.GetComponent<Image>();
                var itemDragHandler = image.GetComponent<ItemDragHandler>();

                if (e.Item.Equals(itemDragHandler.Item))
                {
                    img.enabled = false;
                    img.sprite = null;
                    itemDragHandler.Item = null;
                    ExampleImage2.SetActive(true);
                    break;
                }
            }
        }
}
