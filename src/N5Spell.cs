/*
 * Spell component whose states run READY, ACTIVE, END and DEACTIVE; StartSpell restarts at READY
 * unless onActive is set, and the DEACTIVE state clears onActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class N5Spell : LsState<N5Spell.State>
{

	public enum State
	{
		READY,
		ACTIVE,
		END,
		DEACTIVE,
	}

	public enum Type
	{
		THUNDER,
		FIREBALL,
		END,
	}

	public Type typeSpell;
	[HideInInspector]
	public bool onActive;
	public float duration = 2f;

	public void StartSpell()
	{
		if (onActive)
			return;
		// Halts any leftover coroutines before restarting.
		StopAllCoroutines();
		Goto(State.READY);
	}

	public void Cancel()
	{
		SetNextState(State.DEACTIVE);
	
	}

	private IEnumerator DEACTIVE_STATE()
	{
		onActive = false;
		yield return null;
	}
}
