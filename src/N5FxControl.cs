using UnityEngine;
using System.Collections;

/// <summary>
/// An effect attached to a unit, played by type. PlayOnce places a pooled effect in the world
/// for a while.
/// </summary>
public class N5FxControl : MonoBehaviour
{
    public enum Type
    {
        THUNDER,
        END
    }

    public delegate void delegateFxControlEnd();

    public Type typeEffect;
    public float playTime = 1.0f;

    private delegateFxControlEnd delegateEnd;

    /// <summary>
    /// Plays the particle systems of this object and its children; inDelegate runs after playTime.
    /// </summary>
    public void Play(delegateFxControlEnd inDelegate)
    {
        delegateEnd = inDelegate;
        foreach (ParticleSystem one in GetComponentsInChildren<ParticleSystem>())
        {
            one.Play(true);
        }
        StopCoroutine("CoroutinePlay");
        StartCoroutine("CoroutinePlay");
    }

    public void Stop()
    {
        StopCoroutine("CoroutinePlay");
        foreach (ParticleSystem one in GetComponentsInChildren<ParticleSystem>())
        {
            one.Stop(true);
        }
    }

    IEnumerator CoroutinePlay()
    {
        yield return new WaitForSeconds(playTime);

        if (delegateEnd != null)
        {
            delegateEnd();
        }
    }

    /// <summary>
    /// The pool runs the timer, so the effect goes back even if its caller is gone by then.
    /// </summary>
    public static void PlayOnce(string inPrefabName, Vector3 inPosition, float inDuration)
    {
        GameObject fxObject = LsObjectPool.Static.Take(inPrefabName);
        fxObject.transform.position = inPosition;
        fxObject.SetActive(true);
        LsObjectPool.Static.StartCoroutine(CoroutineReturn(fxObject, inDuration));
    }

    static IEnumerator CoroutineReturn(GameObject inObject, float inDuration)
    {
        yield return new WaitForSeconds(inDuration);

        LsObjectPool.Static.Return(inObject);
    }
}
