/*
 * Each frame feeds a random value between -2 and 2 into the animator's multiplier parameter.
 */
using UnityEngine;

public class BreathingLight : MonoBehaviour
{
    private Animator anim;
    private void Start()
    {
        anim = GetComponent<Animator>();
    }
    private void Update()
    {
        anim.SetFloat("multiplier", Random.Range(-2f, 2f));
    }
}
