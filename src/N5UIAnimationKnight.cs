/*
 * Plays a knight UI animation trigger when EVENT_UI_KNIGHT_ANIMATION is raised, registering in
 * Awake and unregistering in OnDestroy.
 */
using UnityEngine;

public class N5UIAnimationKnight : MonoBehaviour
{
	public Animator animControl;
	void Awake()
	{
		LsEventListener.AddListener("EVENT_UI_KNIGHT_ANIMATION", this);
	}
	void OnDestroy()
	{
		LsEventListener.RemoveListener(this);
	}

	void EVENT_UI_KNIGHT_ANIMATION(string inTrigger)
	{
		animControl.SetTrigger(inTrigger);
	}

}
