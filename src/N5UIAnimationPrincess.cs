/*
 * Animated princess figure shown over the game for the thunder spell and the ending. It stays
 * hidden, with renderers and animator off, between uses. Broadcast events drive it. The thunder
 * sequence hides the "level" camera layer, flies the figure in, plays the animation and broadcasts
 * EVENT_SPELL_THUNDER, which starts the spell. It waits while paused, flies out, restores the
 * layer, broadcasts the end event and deactivates. The ending sequence flies in, swaps to the
 * ending texture with tears and flies out, then stays until EVENT_UI_ENDING_EVENT_ENDED resets it.
 */
using UnityEngine;
using System.Collections;

public class N5UIAnimationPrincess : MonoBehaviour {

	public Animator animControl;
	public Renderer[] arrayRenderer;

	public Texture textureNormal;
	public Texture textureEnding;

	public GameObject tearRoot;

	private Vector3 initPosition;
	private Vector3 initLocalScale;

	/// <summary>
	/// Set by EVENT_PAUSE_PLAYER; only the thunder sequence reads it, to hold the figure on screen
	/// while paused.
	/// </summary>
	private bool isPaused = false;

	private Material materialPrincess;
	private ParticleEmitter[] arrayEmitterTear;

	void Awake() {
		LsEventListener.AddListener("EVENT_UI_PRINCESS_THUNDER", this);
		LsEventListener.AddListener("EVENT_UI_PRINCESS_ANIMATION", this);
		LsEventListener.AddListener("EVENT_PAUSE_PLAYER", this);
		LsEventListener.AddListener("EVENT_UI_PRINCESS_ENDING", this);
		LsEventListener.AddListener("EVENT_UI_ENDING_EVENT_ENDED", this);
	}

	// Use this for initialization
	void Start () {
		// Recorded once; every sequence scales up from and back to initLocalScale.
		initPosition = transform.position;
		initLocalScale = transform.localScale;

		// disable renderer & animation
		arrayRenderer = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer aRenderer in arrayRenderer) {
			aRenderer.enabled = false;
		}

		animControl.enabled = false;

		// Material of Princess
		SkinnedMeshRenderer rSkinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if(rSkinnedMeshRenderer) {
			// Renderer.material gives this renderer its own material instance, so the texture
			// swaps below affect only the princess.
			materialPrincess = rSkinnedMeshRenderer.material;
		}

		// Emitters are cached before tearRoot is deactivated so the ending can clear them later.
		arrayEmitterTear = tearRoot.GetComponentsInChildren<ParticleEmitter>();
		tearRoot.SetActive(false);
	}

	void OnDestroy() {
		LsEventListener.RemoveListener(this);
	}
	
	void EVENT_UI_PRINCESS_ANIMATION(string inTrigger) {
		animControl.SetTrigger(inTrigger);
	}

	void EVENT_UI_PRINCESS_THUNDER() {
		// Coroutines cannot start on an inactive GameObject, so the object is activated first.
		gameObject.SetActive(true);
		StartCoroutine("CoroutineSpellThunder");
	}

	void EVENT_UI_PRINCESS_ENDING() {
		gameObject.SetActive(true);
		StartCoroutine("CoroutineEnding");
	}
	void EVENT_PAUSE_PLAYER(bool isPause, GameObject exceptObject) {
		isPaused = isPause;
	}

	void EVENT_UI_ENDING_EVENT_ENDED() {
		// Undoes everything CoroutineEnding changed: scale, animator, renderers, texture and
		// tears. It then deactivates the object.
		transform.localScale = initLocalScale;

		animControl.enabled = false;
		
		foreach(Renderer aRenderer in arrayRenderer) {
			aRenderer.enabled = false;
		}

		materialPrincess.mainTexture = textureNormal;
		tearRoot.SetActive(false);

		gameObject.SetActive(false);
	}

	IEnumerator CoroutineSpellThunder() {
		// Clears the "level" bit from the main camera's culling mask for the length of the spell;
		// it is set again once the figure has left.
		Camera.main.cullingMask &= ~(1 << (LayerMask.NameToLayer("level")));

		animControl.enabled = true;
		foreach(Renderer aRenderer in arrayRenderer) {
			aRenderer.enabled = true;
		}

		// Start and target are mirrored in x at the same height, so the figure slides across while
		// scaling to 1.75 times its size.
		Vector3 startPos = LsUtil.CameraRayIntersectFromScreen(Camera.main, N5GameMaster.Static.canvasRoot, new Vector3(-Screen.width / 2f, Screen.height / 3f, 0));
		transform.position = startPos;

		Vector3 targetPos = LsUtil.CameraRayIntersectFromScreen(Camera.main, N5GameMaster.Static.canvasRoot, new Vector3(Screen.width / 2f, Screen.height / 3f, 0));
		Hashtable itweenHash = LsUtiliTween.AddHash_position(null, targetPos);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 1.0f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.MoveTo(gameObject, itweenHash);

		itweenHash = LsUtiliTween.AddHash_scale(null, initLocalScale * 1.75f);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 0.9f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(gameObject, itweenHash);

		yield return new WaitForSeconds(1.0f);

		animControl.SetTrigger("Spell_Thunder");

		yield return new WaitForSeconds(0.35f);

		// Sent 1.35 s after the sequence begins; N5SpellManager starts the thunder spell on it.
		LsEventListener.Broadcast("EVENT_SPELL_THUNDER");

		yield return new WaitForSeconds(1.0f);

		// The figure does not leave while the game is paused.
		while(isPaused) {
			yield return null;
		}


		// The exit point lies 1.5 screen widths along, past the target, so the figure moves on in
		// the same direction.
		Vector3 endPos = LsUtil.CameraRayIntersectFromScreen(Camera.main, N5GameMaster.Static.canvasRoot, new Vector3(Screen.width * 1.5f, Screen.height / 3f, 0));
		itweenHash = LsUtiliTween.AddHash_position(null, endPos);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 1.0f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.MoveTo(gameObject, itweenHash);

		itweenHash = LsUtiliTween.AddHash_scale(null, initLocalScale);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 1.0f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(gameObject, itweenHash);

		yield return new WaitForSeconds(1.0f);
		animControl.enabled = false;

		foreach(Renderer aRenderer in arrayRenderer) {
			aRenderer.enabled = false;
		}

		Camera.main.cullingMask |= (1 << (LayerMask.NameToLayer("level")));
		// N5SpellManager clears its onSpell flag on this event.
		LsEventListener.Broadcast("EVENT_SPELL_THUNDER_END");

		gameObject.SetActive(false);
	}

	IEnumerator CoroutineEnding() {
		animControl.enabled = true;
		foreach(Renderer aRenderer in arrayRenderer) {
			aRenderer.enabled = true;
		}

		Vector3 startPos = LsUtil.CameraRayIntersectFromScreen(Camera.main, N5GameMaster.Static.canvasRoot, new Vector3(-Screen.width / 2f, Screen.height / 3f, 0));
		transform.position = startPos;

		Vector3 targetPos = LsUtil.CameraRayIntersectFromScreen(Camera.main, N5GameMaster.Static.canvasRoot, new Vector3(Screen.width / 2f, Screen.height / 3f, 0));
		// Pushes the target 3 units farther from the camera along the line between them.
		targetPos -= (Camera.main.transform.position - targetPos).normalized * 3.0f;
		Hashtable itweenHash = LsUtiliTween.AddHash_position(null, targetPos);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 0.75f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.MoveTo(gameObject, itweenHash);

		itweenHash = LsUtiliTween.AddHash_scale(null, initLocalScale * 1.75f);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 0.9f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(gameObject, itweenHash);

		yield return new WaitForSeconds(0.5f);

		animControl.SetTrigger("gameover");

		yield return new WaitForSeconds(0.75f);

		materialPrincess.mainTexture = textureEnding;
		tearRoot.SetActive(true);
		// Clears particles left from an earlier ending so the tears start fresh.
		foreach(ParticleEmitter aEmitter in arrayEmitterTear) {
			aEmitter.ClearParticles();
		}

		yield return new WaitForSeconds(1.5f);


		// The object is not hidden here; it stays active until EVENT_UI_ENDING_EVENT_ENDED.
		Vector3 endPos = LsUtil.CameraRayIntersectFromScreen(Camera.main, N5GameMaster.Static.canvasRoot, new Vector3(Screen.width * 1.5f, Screen.height / 3f, 0));
		itweenHash = LsUtiliTween.AddHash_position(null, endPos);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 1.0f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.MoveTo(gameObject, itweenHash);

		itweenHash = LsUtiliTween.AddHash_scale(null, initLocalScale);
		itweenHash = LsUtiliTween.AddHash_time(itweenHash, 1.0f);
		itweenHash = LsUtiliTween.AddHash_easetype(itweenHash, iTween.EaseType.easeOutCubic);
		iTween.ScaleTo(gameObject, itweenHash);
	}
}
