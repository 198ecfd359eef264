/*
 * Swaps the hardware cursor texture as the pointer enters or leaves UI elements, choosing a
 * texture from the serialized array by the tags of the entered object, its parent and its
 * grandparent. OnPointerEnter tests its tag rules in a fixed order and applies the first match,
 * while OnPointerExit sets a fallback texture. Both handlers act only while the mouse lies within
 * the screen bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class MouseOverUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The handlers index this array from 0 through 6, so it needs at least seven textures assigned
    /// in the inspector.
    /// </summary>
    [SerializeField] private Texture2D[] cursorTextureArray;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Checks run top to bottom and each match returns, so an object tagged Button whose parent
        // is tagged SkillTreeCursor gets texture 4, not 0.
        if (IsMouseOverGameWindow)
        {
            // DropDown
            if (eventData.pointerEnter.transform.CompareTag("Button") || eventData.pointerEnter.transform.CompareTag("ResolutionDropDown"))
            {
                Cursor.SetCursor(cursorTextureArray[4], Vector2.zero, CursorMode.Auto);
                return;
            }

            // SkillTree
            if (eventData.pointerEnter.transform.parent.CompareTag("SkillTreeCursor"))
            {
                Cursor.SetCursor(cursorTextureArray[0], Vector2.zero, CursorMode.Auto);
                return;
            }

            // Inventory
            if (eventData.pointerEnter.transform.CompareTag("InventoryCursor") || eventData.pointerEnter.transform.CompareTag("Inventory") || eventData.pointerEnter.transform.parent.CompareTag("InventoryCursor"))
            {
                Cursor.SetCursor(cursorTextureArray[5], Vector2.zero, CursorMode.Auto);
                return;
            }

            // Shop
            if (eventData.pointerEnter.transform.CompareTag("Shop"))
            {
                Cursor.SetCursor(cursorTextureArray[1], Vector2.zero, CursorMode.Auto);
                return;
            }

            // Pause Menu
            if (eventData.pointerEnter.transform.parent.CompareTag("OptionsUI") || (eventData.pointerEnter.transform.parent.parent != null && eventData.pointerEnter.transform.parent.parent.CompareTag("OptionsUI") && !eventData.pointerEnter.transform.parent.CompareTag("Button")))
            {
                // Only this branch forces the cursor visible, so hovering the options menu shows
                // the cursor even if it was hidden.
                if (!Cursor.visible)
                    Cursor.visible = true;
                Cursor.SetCursor(cursorTextureArray[3], Vector2.zero, CursorMode.Auto);
                return;
            }

            // Skillbar 
            if (eventData.pointerEnter.transform.parent.parent != null && eventData.pointerEnter.transform.parent.parent.CompareTag("Skillbar"))
            {
                Cursor.SetCursor(cursorTextureArray[4], Vector2.zero, CursorMode.Auto);
                return;
            }

            // HUD 
            if (eventData.pointerEnter.transform.parent.CompareTag("HUD") || eventData.pointerEnter.transform.parent.parent != null && eventData.pointerEnter.transform.parent.parent.CompareTag("HUD"))
            {
                // This branch is reached when the parent is tagged HUD, or when the grandparent
                // exists and is tagged HUD, because && binds tighter than ||.
                Cursor.SetCursor(cursorTextureArray[2], Vector2.zero, CursorMode.Auto);
            }
        }
    }

    private bool IsMouseOverGameWindow 
    { 
        get 
        { 
            // The bounds are inclusive: on a 1920 by 1080 screen, (1920, 1080) counts as inside
            // and (-1, 500) does not.
            return 0f <= Input.mousePosition.x && 0f <= Input.mousePosition.y && Screen.width >= Input.mousePosition.x && Screen.height >= Input.mousePosition.y; 
        } 
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (eventData.pointerEnter != null && IsMouseOverGameWindow)
        {
            // Leaving an element under OptionsUI restores texture 3 unless the element itself is
            // tagged InventoryCursor. Otherwise texture 6 is set for anything tagged neither
            // InventoryCursor nor Button, or for anything whose grandparent is tagged
            // DefaultCursor.
            if (!eventData.pointerEnter.transform.CompareTag("InventoryCursor") && eventData.pointerEnter.transform.parent.CompareTag("OptionsUI"))
            {
                Cursor.SetCursor(cursorTextureArray[3], Vector2.zero, CursorMode.Auto);
            }
            else if ((!eventData.pointerEnter.transform.CompareTag("InventoryCursor") && !eventData.pointerEnter.transform.CompareTag("Button") || eventData.pointerEnter.transform.parent.parent != null && eventData.pointerEnter.transform.parent.parent.CompareTag("DefaultCursor")))
            {
                Cursor.SetCursor(cursorTextureArray[6], Vector2.zero, CursorMode.Auto);
            }
        }
    }
}
