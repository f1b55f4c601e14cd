/*
 * Sets this object's Text at start to the table string for tableId, but only when the id is
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class N5UITextFromTable : MonoBehaviour {

    public int tableId;

	// Use this for initialization
	void Start ()
    {
        Text text = GetComponent<Text>();
        if (text && tableId > 0 && N5Data.Static)
        {
            text.text = N5Data.Static.GetString(tableId);
        }
    }

}
