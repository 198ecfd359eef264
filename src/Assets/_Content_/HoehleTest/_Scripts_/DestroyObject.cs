/*
 * Destroys its own game object destroyDelayTimer seconds after Start. The delay is counted in
 * scaled time, so it doesn't advance while timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    [SerializeField]
    private float destroyDelayTimer;


    private void Start()
    {
        StartCoroutine(DestroyDelay(destroyDelayTimer));
    }

    IEnumerator DestroyDelay(float sec)
    {
        yield return new WaitForSeconds(sec);
        Destroy(this.gameObject);
    }
}
