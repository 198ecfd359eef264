/*
 * Holds the static boots-slot flag, and on Start clears the helm and armor flags.
 */
using UnityEngine;

public class BootsHolder : MonoBehaviour
{
    public static bool IsBootsSlot = true;
    private void Start()
    {
        HelmHolder.IsHelmSlot = false;
        ArmorHolder.IsArmorSlot = false;
    }
}
