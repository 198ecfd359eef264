/*
 * While the boss's follow flag is set, this steers the agent toward the player every frame.
 */
using UnityEngine;

public class WizFollow : WizStateAi
{
    private float playerDistance;

    private void Update()
    {
        if (wBA.follow)
        {
            agent.SetDestination(playerTransform.position);
        }
    }
}
