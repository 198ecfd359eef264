/*
 * Copies the Boss-tagged object's position, but not its rotation, onto this object every frame.
 */
using UnityEngine;

public class BossFollow : MonoBehaviour
{
    protected Transform bossTransfrom;

    void Awake()
    {
        bossTransfrom = GameObject.FindGameObjectWithTag("Boss").GetComponent<Transform>();
    }

    void Update()
    {
        transform.position = bossTransfrom.position;
    }
}
