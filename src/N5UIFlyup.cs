using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Rises from a position, then goes back to the pool and calls back.
/// </summary>
public class N5UIFlyup : MonoBehaviour
{
    private Action callbackComplete;

    public void Fly(Vector3 inPosition, float inDuration, float inAmount, Action inCallback)
    {
        callbackComplete = inCallback;
        transform.position = inPosition;

        Hashtable tweenArgs = LsUtiliTween.AddHash_amount(null, Vector3.up * inAmount);
        tweenArgs = LsUtiliTween.AddHash_time(tweenArgs, inDuration);
        tweenArgs = LsUtiliTween.AddHash_easetype(tweenArgs, iTween.EaseType.easeOutCubic);
        // iTween calls OnCompleteFly by name.
        tweenArgs = LsUtiliTween.AddHash_oncomplete(tweenArgs, "OnCompleteFly");
        iTween.MoveBy(gameObject, tweenArgs);
    }

    public void OnCompleteFly()
    {
        LsObjectPool.Static.Return(gameObject);

        if (callbackComplete != null)
        {
            callbackComplete();
        }
    }
}
