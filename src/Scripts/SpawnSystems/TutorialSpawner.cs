/*
 * Runs a tutorial fight once. The first Player to enter the trigger shows parent children 3 and 4
 * and spawns two enemies. After two more kills it waits spawnDelay seconds and spawns two more.
 * After four kills it sets closeGates, and Update then eases those children toward root children 5
 * and 6.
 */
using System.Collections;
using UnityEngine;

public class TutorialSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject enemy;

    [SerializeField]
    private Transform[] enemySpawnTransforms;

    [SerializeField]
    private float spawnDelay = 3f;

    public bool enemiesSpawned;
    public bool closeGates;

    [Header("GateStuff")]
    [SerializeField]
    private float gateCloseSpeed = 0.5f;
    Transform[] gateStopPos;

    private bool started;

    private void Awake()
    {
        gateStopPos = new Transform[2];

        gateStopPos[0] = transform.root.GetChild(5).transform;
        gateStopPos[1] = transform.root.GetChild(6).transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !started)
        {
            started = true;
            StartCoroutine(SpawnEnemies());

            transform.parent.GetChild(3).gameObject.SetActive(true);
            transform.parent.GetChild(4).gameObject.SetActive(true);
        }
    }

    private IEnumerator SpawnEnemies()
    {
        // Kills count from this baseline, and any kill counts. If the tracker is at 7 on entry,
        // the second pair comes after 9 and the gates close at 11.
        int killsAtStart = GameManager.instance.killTracker;

        SpawnPair();
        yield return new WaitUntil(() => GameManager.instance.killTracker >= killsAtStart + 2);

        enemiesSpawned = false;
        yield return new WaitForSeconds(spawnDelay);

        SpawnPair();
        yield return new WaitUntil(() => GameManager.instance.killTracker >= killsAtStart + 4);

        closeGates = true;
    }

    private void SpawnPair()
    {
        Instantiate(enemy, enemySpawnTransforms[0].position, Quaternion.identity);
        Instantiate(enemy, enemySpawnTransforms[1].position, Quaternion.identity);
        enemiesSpawned = true;
    }

    private void Update()
    {
        if (closeGates)
        {
            // Lerp by gateCloseSpeed × deltaTime closes a fraction of the remaining gap each frame
            // (at 0.5 and 60 fps, about 0.8%), so the gates slow as they near their stops;
            // closeGates is never cleared.
            transform.parent.GetChild(3).transform.position = Vector3.Lerp(transform.parent.GetChild(3).transform.position, gateStopPos[0].position, gateCloseSpeed * Time.deltaTime);

            transform.parent.GetChild(4).transform.position = Vector3.Lerp(transform.parent.GetChild(4).transform.position, gateStopPos[1].position, gateCloseSpeed * Time.deltaTime);
        }
    }
}
