/*
 * When the player enters this trigger, it moves the player onto the ground-layer collider nearest
 * to them within 25 units, half a unit above that collider's top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FallDownDebug : MonoBehaviour
{
    private Transform playerTransform;
    private Vector3 playerFallBackPosition;

    [SerializeField] private LayerMask ground;
    private void Awake()
    {
        playerTransform = GameManager.instance.playerGo.transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The colliders are sorted by the distance from the player to the nearest point on
            // each one, so the first entry is the closest surface, not the closest center.
            List<Collider> closestGround = Physics.OverlapSphere(playerTransform.position, 25, ground).OrderBy(hit => Vector3.Distance(hit.ClosestPoint(playerTransform.position), playerTransform.position)).ToList();

            // The center plus the vertical extent gives the top face. For example, a collider
            // centered at y = 2 with extents.y = 1 puts the player at y = 3.5.
            playerFallBackPosition = closestGround[0].bounds.center + new Vector3(0, closestGround[0].bounds.extents.y + 0.5f, 0);

            playerTransform.position = playerFallBackPosition;
        }
    }
}
