using UnityEngine;

/// <summary>
/// Component with an empty Start that adds no behaviour.
/// </summary>
public class N5RampartShake : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
}
