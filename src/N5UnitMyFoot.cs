/*
 * Unit subclass that adds nothing; each Unity callback only calls the base method.
 */
using UnityEngine;

public class N5UnitMyFoot : N5UnitMyBase {

	// Use this for initialization
	void Awake () {
		base.Awake();
	}
	
	void OnEnable () {
		base.OnEnable();
	}
	
	void Start () {
		base.Start();
	}
	
	void OnDestroy () {
		base.OnDestroy();
	}
	

}
