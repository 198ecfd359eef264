/*
 * Holds the static armor-slot flag, and on Start clears the boots and helm flags.
 */
using UnityEngine;

public class ArmorHolder : MonoBehaviour
{
    public static bool IsArmorSlot = true;
    private void Start()
    {
        BootsHolder.IsBootsSlot = false;
        HelmHolder.IsHelmSlot = false;
    }
}
