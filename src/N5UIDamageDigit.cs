/*
 * Pooled damage number. PlayTween shows the value at the contact point, scales it up from a tenth
 * of its base size to 1.5 times, lifts it 0.5 units, and hides it after 0.15 s. onActive tells
 * callers whether the digit is still in use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class N5UIDamageDigit : MonoBehaviour {

	[HideInInspector]
	public bool onActive = false;

	private Text textDamage;
	/// <summary>
	/// Base scale captured once so each play starts from the same size.
	/// </summary>
	private Vector3 scaleTextDamage;
	
	void Awake() {
		scaleTextDamage = transform.localScale;
		textDamage = gameObject.GetComponent<Text>();
		textDamage.enabled = false;
	}

	/// <summary>
	/// Resets the digit each time a pooled object is re-enabled, so it starts hidden and free.
	/// </summary>
	void OnEnable() {
		textDamage.enabled = false;
		onActive = false;
	}

	public void PlayTween(int inDamage, Vector3 contactPoint) {
		onActive = true;
		
		textDamage.enabled = true;
		textDamage.text = inDamage.ToString();

		transform.position = contactPoint;
		transform.localScale = scaleTextDamage * 1.5f;
		
		Hashtable itweenHash = LsUtiliTween.AddHash_scale(null, scaleTextDamage * 0.1f);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 0.15f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		// ScaleFrom jumps to a tenth of the base scale and animates back to the 1.5 times just
		// set.
		iTween.ScaleFrom(gameObject, itweenHash);
		
		Hashtable itweenHash1 = LsUtiliTween.AddHash_amount(null, Vector3.up * 0.5f);
		itweenHash1 = LsUtiliTween.AddHash_time(itweenHash1, 0.15f);
		itweenHash1 = LsUtiliTween.AddHash_easetype(itweenHash1,iTween.EaseType.easeOutCubic);
		iTween.MoveBy(gameObject, itweenHash1);
		
		StartCoroutine("CoroutineDisable", 0.15f);
	}
	
	IEnumerator CoroutineDisable(float inDelay) {
		yield return new WaitForSeconds(inDelay);
		
		textDamage.enabled = false;
		onActive = false;
	}
}
