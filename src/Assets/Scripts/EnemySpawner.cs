/*
 * Spawns the skeleton prefab at this object's position once, then again every five seconds: Update
 * spawns while the flag is clear and sets it, and a coroutine clears it five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject skeleton;

    private bool alreadyActive = false;

    // Update is called once per frame
    void Update()
    {
        if (alreadyActive == false)
        {
            StartCoroutine(SpawnDelayCoroutine());
            
            Instantiate(skeleton, transform.position, Quaternion.identity);

            alreadyActive = true;
        }
    }

    private IEnumerator SpawnDelayCoroutine()
    {
        yield return new WaitForSeconds(5);

        alreadyActive = false;          
    }


}
