using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Start and Update have empty bodies, so this component has no effect.
/// </summary>
public class SkillButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
