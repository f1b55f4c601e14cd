/*
 * Pooled floating gold text. StartEffect restarts its alpha and position tweens, pops the scale up
 * from a quarter size with a bounce, and returns the object to the pool once the alpha tween's
 * duration has passed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class N5UIAddGold : MonoBehaviour {

	[HideInInspector]
	public Text textDigit;

	private TweenAlpha tweenAlpha;
	private TweenPosition tweenPosition;
	/// <summary>
	/// Base scale captured once, so repeated big effects don't compound the 1.75 factor.
	/// </summary>
	private Vector3 localScale;
	
	void Awake() {
		textDigit = gameObject.GetComponent<Text>();
		tweenAlpha = gameObject.GetComponent<TweenAlpha>();
		tweenPosition = gameObject.GetComponent<TweenPosition>();
		localScale = transform.localScale;
	}

	void OnEnable() {
	}

	public void StartEffect(bool isBig) {
		// Stops a pending return from an earlier call, so an object reused early isn't pooled
		// mid-effect.
		StopCoroutine("CoroutineTween");
		StartCoroutine("CoroutineTween", tweenAlpha.duration);

		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();

		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();

		Vector3 targetScale = isBig ? localScale * 1.75f : localScale;
		TweenScale tweenScale = TweenScale.Begin(gameObject, tweenAlpha.duration * 0.25f, targetScale);
		tweenScale.from = localScale * 0.25f;
		tweenScale.method = UITweener.Method.BounceOut;

		if(isBig) {
			transform.localScale = localScale * 1.75f;
		} else {
			transform.localScale = localScale;
		}
	}
	
	IEnumerator CoroutineTween(float delay) {
		yield return new WaitForSeconds(delay);

		LsObjectPool.Static.Return(gameObject);
	}
}
