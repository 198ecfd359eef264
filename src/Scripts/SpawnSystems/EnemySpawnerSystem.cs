/*
 * Runs an arena encounter once the player walks into its trigger. The trigger collider is
 * destroyed so the encounter starts only once, two gate objects under the parent are shown, and
 * the current kill count is saved. A coroutine then spawns enemies from the prefab array at chosen
 * spawn points, with spawnDelay between spawns, for one enemy type or two at once, and shrinks and
 * lowers a particle effect with each spawn. When the global kill tracker has risen by the total
 * number spawned, it plays door sounds and dust and sets closeGates, which makes Update slide the
 * two gates toward their stop positions. Six seconds later it destroys the parent object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnerSystem : MonoBehaviour
{
    [SerializeField]
    private GameObject[] enemys;

    [SerializeField]
    private int enemyCounter1 = 10;
    [SerializeField]
    private int enemyCounter2 = 10;

    [SerializeField]
    private int enemyIndex1;
    [SerializeField]
    private int enemyIndex2;

    [SerializeField]
    private int enemySpawnIndex1;
    [SerializeField]
    private int enemySpawnIndex2;

    [SerializeField]
    private Transform[] enemySpawnTransforms;

    [SerializeField]
    private float spawnDelay = 3f;

    [SerializeField]
    private bool spawn2SortsOfEnemeies;

    [Header("ParticleSystems")]
    [SerializeField]
    private ParticleSystem ps;
    [SerializeField]
    private ParticleSystem ps2;

    private float psStartSize;
    private float ps2StartSize;

    private Collider thisCollider;

    private int onTriggerEnterKills;


    [Header("GateStuff")]
    [SerializeField]
    private float gateCloseSpeed = 0.5f;
    private bool closeGates;
    Transform[] gateStopPos;
    ParticleSystem[] dustCloseGates;

    private void Awake()
    {
        var particleMain = ps.main;
        psStartSize = particleMain.startSize.constant;

        // Children 5 and 6 of the root are the gate stop points, and children 7 and 8 hold the
        // dust effects; these are looked up by index.
        gateStopPos = new Transform[2];

        gateStopPos[0] = transform.root.GetChild(5).transform;
        gateStopPos[1] = transform.root.GetChild(6).transform;

        dustCloseGates = new ParticleSystem[2];

        dustCloseGates[0] = transform.root.GetChild(7).GetComponent<ParticleSystem>();
        dustCloseGates[1] = transform.root.GetChild(8).GetComponent<ParticleSystem>();

        closeGates = false;

        thisCollider = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // Removing the collider itself means this trigger can never fire a second time.
            Destroy(thisCollider);

            StartCoroutine(SpawnEnemies(enemyIndex1, enemyIndex2, enemyCounter1, enemyCounter2, enemySpawnIndex1, enemySpawnIndex2, spawnDelay));

            transform.parent.GetChild(3).gameObject.SetActive(true);
            transform.parent.GetChild(4).gameObject.SetActive(true);

            // This is the baseline for the kill check at the end of SpawnEnemies, so kills made
            // before the trigger don't count.
            onTriggerEnterKills = GameManager.instance.killTracker;
        }
    }

    private IEnumerator SpawnEnemies(int enemyIndex, int enemyIndex2, int enemyNumber, int enemyNumber2, int spawnIndex, int spawnIndex2, float spawnDelay)
    {
        ps.Play();

        if (spawn2SortsOfEnemeies)
        {
            ps2.Play();
            // ps2's original size is read only in the two-type case, where it is needed for the
            // reset below.
            ps2StartSize = ps2.main.startSize.constant;
        }

        // With the default 3 s delay, the first spawn comes after 6 s, because each loop also
        // waits before spawning.
        yield return new WaitForSeconds(spawnDelay);

        //if you want to spawn 2 combined enemy assets

        if (spawn2SortsOfEnemeies)

        {
            // Each pass spawns at most one enemy of each type. With uneven counts, the larger
            // group keeps spawning alone after the smaller one runs out.
            while (enemyNumber > 0 || enemyNumber2 > 0)
            {
                yield return new WaitForSeconds(spawnDelay);

                if (enemyNumber > 0)
                {
                    Instantiate(enemys[enemyIndex], enemySpawnTransforms[spawnIndex].position, Quaternion.identity);

                    enemyNumber--;

                    ps.Stop();
                    ps.Play();

                    var particleMain = ps.main;
                    // Each spawn removes one enemyCounter1-th of the current size, so size 10 with
                    // 10 enemies goes 10, 9, 8.1. The effect then drops by half of the new share,
                    // 9 / 10 / 2 = 0.45.
                    particleMain.startSizeMultiplier -= particleMain.startSize.constant / enemyCounter1;
                    ps.transform.position -= new Vector3(0, particleMain.startSize.constant / enemyCounter1 / 2, 0);
                }

                if (enemyNumber2 > 0)
                {
                    Instantiate(enemys[enemyIndex2], enemySpawnTransforms[spawnIndex2].position, Quaternion.identity);

                    enemyNumber2--;

                    ps2.Stop();
                    ps2.Play();

                    var particleMain = ps2.main;
                    particleMain.startSizeMultiplier -= particleMain.startSize.constant / enemyCounter2;
                    ps2.transform.position -= new Vector3(0, particleMain.startSize.constant / enemyCounter2 / 2, 0);
                }

                // Once a group has finished spawning, its effect is stopped and its start size
                // restored.
                if (enemyNumber <= 0)
                {
                    var particleMain = ps.main;
                    particleMain.startSize = psStartSize;
                    ps.Stop();
                }

                if (enemyNumber2 <= 0)
                {
                    var particleMain = ps2.main;
                    particleMain.startSize = ps2StartSize;
                    ps2.Stop();
                }
            }
        }

        //if you want to spawn only 1 enemy asset

        else
        {
            // Here the effect shrinks before each wait and the enemy appears after it.
            while (enemyNumber > 0)
            {
                ps.Stop();
                ps.Play();

                var particleMain = ps.main;
                particleMain.startSizeMultiplier -= particleMain.startSize.constant / enemyCounter1;
                ps.transform.position -= new Vector3(0, particleMain.startSize.constant / enemyCounter1 / 2, 0);
                yield return new WaitForSeconds(spawnDelay);

                Instantiate(enemys[enemyIndex], enemySpawnTransforms[spawnIndex].position, Quaternion.identity);

                enemyNumber--;
            }

            if(enemyNumber <= 0)
            {
                var particleMain = ps.main;
                particleMain.startSize = psStartSize;
                // In the single-type case the particle component is destroyed after the last spawn
                // rather than stopped.
                Destroy(ps);
            }
        }

        // wait until all are killed before the gates are moved and the door is destroyed


        if (spawn2SortsOfEnemeies)
        {
            // The wait needs the tracker to equal the baseline plus all spawns. For example, a
            // baseline of 12 with 10 and 10 spawns waits for 32.
            yield return new WaitUntil(() => onTriggerEnterKills + enemyCounter1 + enemyCounter2 == GameManager.instance.killTracker);

            SoundManager.instance.PlayClipAtPosition("SecretDoor", dustCloseGates[0].transform.position);
            SoundManager.instance.PlayClipAtPosition("SecretDoor", dustCloseGates[1].transform.position);

            closeGates = true;
            dustCloseGates[0].Play();
            dustCloseGates[1].Play();

            // The gates keep moving in Update for six seconds before the parent, which holds the
            // gates and this object, is destroyed.
            yield return new WaitForSeconds(6);

            Destroy(transform.parent.gameObject); //destroy walls + door
        }

        else
        {
            // The single-type case waits for only enemyCounter1 kills above the baseline.
            yield return new WaitUntil(() => onTriggerEnterKills + enemyCounter1 == GameManager.instance.killTracker);

            SoundManager.instance.PlayClipAtPosition("SecretDoor", dustCloseGates[0].transform.position);
            SoundManager.instance.PlayClipAtPosition("SecretDoor", dustCloseGates[1].transform.position);

            closeGates = true;
            dustCloseGates[0].Play();
            dustCloseGates[1].Play();

            yield return new WaitForSeconds(6);

            Destroy(transform.parent.gameObject);
        }
    }

    private void Update()
    {
        if (closeGates)
        {
            // Each frame covers gateCloseSpeed × deltaTime of the remaining distance, about 0.8%
            // at 60 fps with 0.5. The gates slow as they approach and never exactly reach the stop
            // points.
            transform.parent.GetChild(3).transform.position = Vector3.Lerp(transform.parent.GetChild(3).transform.position, gateStopPos[0].position, gateCloseSpeed * Time.deltaTime);

            transform.parent.GetChild(4).transform.position = Vector3.Lerp(transform.parent.GetChild(4).transform.position, gateStopPos[1].position, gateCloseSpeed * Time.deltaTime);
        }
    }
}
