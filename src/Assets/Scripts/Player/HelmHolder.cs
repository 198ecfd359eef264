/*
 * Start clears the static boots and armor slot flags, so only the helm flag (true by default) can
 * stay set.
 */
using UnityEngine;

    public class HelmHolder : MonoBehaviour
    {
        public static bool IsHelmSlot = true;


        private void Start()
        {
            BootsHolder.IsBootsSlot = false;
            ArmorHolder.IsArmorSlot = false;
        }

    }
