/*
 * Fades the alpha of every Graphic under the object to zero over fadeTime seconds. It then
 * restores their colors and deactivates the object. With fadeTime at zero or below, the loop is
 * skipped and the object is deactivated at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the UI graphics out, then deactivates the object.
/// </summary>
public class LsUIFadein : MonoBehaviour
{
    public float fadeTime = 0.5f;

    public void FadeoutDeactive()
    {
        StartCoroutine("CoroutineFadeout");
    }

    IEnumerator CoroutineFadeout()
    {
        // The graphics and their starting colors are captured once, so each frame scales the
        // original alpha instead of compounding the fade.
        Graphic[] arrayGraphic = GetComponentsInChildren<Graphic>();
        Color[] arrayColor = new Color[arrayGraphic.Length];
        for (int i = 0; i < arrayGraphic.Length; ++i)
        {
            arrayColor[i] = arrayGraphic[i].color;
        }

        float time = 0f;
        while (time < fadeTime)
        {
            time += Time.deltaTime;
            // Example: with fadeTime 0.5, at 0.2 s the rate is 1 − 0.4 = 0.6, so an alpha of 0.8
            // shows as 0.48. The clamp pins the rate at 0 when the last frame overshoots.
            float rate = 1f - Mathf.Clamp01(time / fadeTime);
            for (int i = 0; i < arrayGraphic.Length; ++i)
            {
                Color color = arrayColor[i];
                color.a *= rate;
                arrayGraphic[i].color = color;
            }
            yield return null;
        }

        // Alpha is restored for the next activation.
        for (int i = 0; i < arrayGraphic.Length; ++i)
        {
            arrayGraphic[i].color = arrayColor[i];
        }
        gameObject.SetActive(false);
    }
}
