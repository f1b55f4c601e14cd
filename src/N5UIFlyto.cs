/*
 * Moves a UI element from one world point to another with iTween while its optional image and text
 * hop up and down, then returns the object to the pool and runs the caller's callback. Fly sets
 * the start position and starts the move tween, whose completion message calls OnCompleteFly. It
 * also starts one hop coroutine for each assigned child, and each coroutine restores that child's
 * local position once the flight time has passed. jumpAmount is written by Fly and read by both
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class N5UIFlyto : MonoBehaviour
{
    public Image imageFly;
    public Text textFly;

    /// <summary>
    /// Stored by Fly and invoked after the move tween ends; a later Fly call replaces it before it
    /// runs.
    /// </summary>
    private Action callbackComplete;
    private float jumpAmount = 1.0f;

    void OnEnable()
    { }

    public void Fly(Vector3 inTo, Vector3 inFrom, float inDuration, float inJumpAmount, Action inCallback)
    {
        callbackComplete = inCallback;
        // Placed at the start before tweening, so the move begins at inFrom and not wherever the
        // pooled object was left.
        transform.position = inFrom;

        {
            Hashtable tweenArgs = LsUtiliTween.AddHash_position(null, inTo);
            tweenArgs = LsUtiliTween.AddHash_time(tweenArgs, inDuration);
            tweenArgs = LsUtiliTween.AddHash_easetype(tweenArgs, iTween.EaseType.easeInExpo);
            // iTween sends this method name to the object when the move ends, so renaming
            // OnCompleteFly would stop the pool return and the callback.
            tweenArgs = LsUtiliTween.AddHash_oncomplete(tweenArgs, "OnCompleteFly");
            iTween.MoveTo(gameObject, tweenArgs);
        }

        // Must be set before the coroutines start, because they read it on their first step.
        jumpAmount = inJumpAmount;
        if (imageFly)
        {
            StartCoroutine("CoroutineJumpImage", inDuration);
        }
        if (textFly)
        {
            StartCoroutine("CoroutineJumpText", inDuration);
        }
    }

    IEnumerator CoroutineJumpImage(float inDuration)
    {
        Vector3 localPosition = imageFly.transform.localPosition;

        Hashtable itweenHash = LsUtiliTween.AddHash_amount(null, Vector3.up * jumpAmount);
        // Each ping-pong leg takes half the duration, so one trip up and back fills the flight;
        // for example, inDuration 1 gives 0.5 s up and 0.5 s down.
        itweenHash = LsUtiliTween.AddHash_time(itweenHash, inDuration * 0.5f);
        itweenHash = LsUtiliTween.AddHash_looptype(itweenHash, iTween.LoopType.pingPong);
        itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutExpo);
        iTween.MoveBy(imageFly.gameObject, itweenHash);

        yield return new WaitForSeconds(inDuration);

        // After the flight time the looping tween is removed and the saved local position is put
        // back, so the hop offset does not build up when the object is reused from the pool.
        LsUtiliTween.RemoveTweenRecursive(imageFly.gameObject);
        imageFly.transform.localPosition = localPosition;
    }

    IEnumerator CoroutineJumpText(float inDuration)
    {
        Vector3 localPosition = textFly.transform.localPosition;

        Hashtable itweenHash = LsUtiliTween.AddHash_amount(null, Vector3.up * jumpAmount);
        itweenHash = LsUtiliTween.AddHash_time(itweenHash, inDuration * 0.5f);
        itweenHash = LsUtiliTween.AddHash_looptype(itweenHash, iTween.LoopType.pingPong);
        itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutExpo);
        iTween.MoveBy(textFly.gameObject, itweenHash);

        yield return new WaitForSeconds(inDuration);

        LsUtiliTween.RemoveTweenRecursive(textFly.gameObject);
        textFly.transform.localPosition = localPosition;
    }

    public void OnCompleteFly()
    {
        // The object goes back to the pool before the callback runs, so the callback sees it
        // already returned.
        LsObjectPool.Static.Return(gameObject);

        if (callbackComplete != null)
        {
            callbackComplete();
        }
    }
}
