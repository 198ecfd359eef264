/*
 * Each time the object is enabled, casts a ray from the mouse through the main camera; on a hit it
 * places the explosion effect at height 5 above that point, activates it, plays the sound and
 * disables itself one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionSkill1 : MonoBehaviour
{

    [SerializeField] private GameObject explosionEffect;

    private void OnEnable()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            explosionEffect.transform.position = new Vector3(hit.point.x, 5, hit.point.z);

            explosionEffect.SetActive(true);
            StartCoroutine(DeactivateDelayTimerCoroutine());
            SoundManager.instance.PlaySound("Explosion");
        }
    }

    private IEnumerator DeactivateDelayTimerCoroutine()
    {
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }
}
