using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Score that flies from a monster to the gold label, then adds its points as gold.
/// </summary>
public class N5UIScore : MonoBehaviour
{
    public Text textScore;

    public void FlyTo(int inPoint, Vector3 inFrom, Vector3 inTo, bool isBig, bool needGoldPlus, float inDuration)
    {
        textScore.text = inPoint.ToString();

        // N5UIFlyto returns this object to the pool before the callback runs.
        N5UIFlyto uiFlyto = GetComponent<N5UIFlyto>();
        uiFlyto.Fly(inTo, inFrom, inDuration, 1.0f, () =>
        {
            LsEventListener.Broadcast("EVENT_ADD_GOLD", inPoint, isBig, needGoldPlus);
        });
    }
}
