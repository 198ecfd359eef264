/*
 * On start, plays the explosion sound at its position and, after disableColliderSec seconds,
 * deactivates the child that Awake caches as the explosion collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DarkExplosionController : MonoBehaviour
{
    private Transform explosionCollider;

    [SerializeField]
    private float disableColliderSec;

    [SerializeField] public int explosionDamage;

    void Awake()
    {
        // Relies on child order: index 3 is the fourth child.
        explosionCollider = transform.GetChild(3).GetComponent<Transform>();
    }

    private void Start()
    {
        StartCoroutine(DisableColliderTimer(disableColliderSec));

        SoundManager.instance.PlayClipAtPosition("DarkExplosion", transform.position);
    }

    IEnumerator DisableColliderTimer(float sec)
    {
        yield return new WaitForSeconds(sec);
        explosionCollider.transform.gameObject.SetActive(false);
    }




}
