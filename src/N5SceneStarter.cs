/*
 * Creates the global prefab when N5Application.Static is unset, then removes this starter object;
 * it can optionally wipe all PlayerPrefs.
 */
using UnityEngine;

public class N5SceneStarter : MonoBehaviour {

    public bool clearPlayerPref;

    public GameObject prefabGlobal;
	void Awake () 
    {
        if (!N5Application.Static)
        {
            GameObject objectGlobal = GameObject.Instantiate(prefabGlobal);
            objectGlobal.name = "01.Global";
        }
        Destroy(gameObject);

        if(clearPlayerPref)
        {
            PlayerPrefs.DeleteAll();
            Debug.LogError("clearPlayerPref is on.. will delete player pref Data..");
        }
	}
}
