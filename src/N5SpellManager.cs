/*
 * Gathers the N5Spell components on this GameObject by type and starts them on request. Thunder
 * runs in two steps: Spell_Thunder broadcasts the princess UI event and sets onSpell, the spell
 * starts when EVENT_SPELL_THUNDER comes back, and onSpell clears on EVENT_SPELL_THUNDER_END.
 * Fireball starts directly with a column.
 */
using UnityEngine;
using System.Collections.Generic;

public class N5SpellManager : MonoBehaviour {

	private bool onSpell = false;

	private Dictionary<N5Spell.Type, N5Spell> dicSpell = new Dictionary<N5Spell.Type, N5Spell>();

	void Awake() {
		LsEventListener.AddListener("EVENT_SPELL_THUNDER", this);
		LsEventListener.AddListener("EVENT_SPELL_THUNDER_END", this);

		N5Spell[] arraySpell = gameObject.GetComponents<N5Spell>();
		foreach(N5Spell aSpell in arraySpell) {
			// Dictionary.Add throws if two components report the same type.
			dicSpell.Add(aSpell.typeSpell, aSpell);
		}
	}

	void OnDestroy() {
		LsEventListener.RemoveListener(this);
	}

	void EVENT_SPELL_THUNDER() {
		if(dicSpell.ContainsKey(N5Spell.Type.THUNDER)) {
			N5Spell aSpell = dicSpell[N5Spell.Type.THUNDER];
			aSpell.StartSpell();
		}
	}

	void EVENT_SPELL_THUNDER_END() {
		onSpell = false;
	}

	public void Spell_Thunder() {
		LsEventListener.Broadcast("EVENT_UI_PRINCESS_THUNDER");
		onSpell = true;
	}

	public void Spell_Fireball(int startTileX) {
		if(dicSpell.ContainsKey(N5Spell.Type.FIREBALL)) {
			N5SpellFireball rSpellFireball = dicSpell[N5Spell.Type.FIREBALL] as N5SpellFireball;
			rSpellFireball.StartSpell(startTileX);
		}
	}

	public bool CanSpell(N5Spell.Type inType) {
		if(dicSpell.ContainsKey(inType)) {
			N5Spell aSpell = dicSpell[inType];
			// A spell can be cast only while not active; unknown types return false.
			return !aSpell.onActive;
		}

		return false;
	}

	public bool OnSpell() {
		return onSpell;
	}
}
