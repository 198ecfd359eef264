/*
 * Fades a black full-screen image in when the scene starts and, through FadeTo, fades it out
 * before loading another scene by name. Both coroutines pass elapsed time between 0 and 1 to
 * fadeCurve and use the result as alpha, one step per frame. FadeIn runs time backwards, so the
 * curve's value at 1 is the first alpha shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneFader : MonoBehaviour
{
    #region Fields

    [SerializeField] private Image img;
    [SerializeField] private AnimationCurve fadeCurve;

    #endregion

    #region Unity methods
    void Start()
    {
        StartCoroutine(FadeIn());
    }

    #endregion

    #region Custom methods
    public void FadeTo(string scene)
    {
        StartCoroutine(FadeOut(scene));
    }

    IEnumerator FadeIn()
    {
        float time = 1f;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            float alpha = fadeCurve.Evaluate(time);
            img.color = new Color(0f, 0f, 0f, alpha);
            yield return 0;
        }
    }

    IEnumerator FadeOut(string scene)
    {
        float time = 0f;
        while (time < 1f)
        {
            time += Time.deltaTime;
            float alpha = fadeCurve.Evaluate(time);
            img.color = new Color(0f, 0f, 0f, alpha);
            yield return 0;
        }
        SceneManager.LoadScene(scene);
    }

    #endregion


}
