using UnityEngine;
using UnityEngine.UI;

public class N5UIPopupResult : N5UIPopup
{
    public Text textStage;
    public Text textBest;
    public GameObject objectNewRecord;

    /// <summary>
    /// inOldBest is the best stage before this run.
    /// </summary>
    public void SetResult(bool isNewRecord, int inStage, int inOldBest)
    {
        textStage.text = inStage.ToString();
        textBest.text = inOldBest.ToString();
        objectNewRecord.SetActive(isNewRecord);
    }
}
