/*
 * Applies this component's style and easing method to each tweener in arrayTweener, then restarts
 * it forward, either once from Start or on every enable depending on trigger; with END, neither
 * callback plays.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Tween Trigger (TalneVan)")]
public class LsTweenTrigger : MonoBehaviour
{
    // 이벤트 트리거 시점
    public enum Trigger
    {
        ON_ENABLE,  // 오브젝트 활성화시점
        ON_START,   // 오브젝트 시작시점
        END,
    }

    public UITweener.Style style;   // 트윈모드 스타일
    public Trigger trigger;
    public UITweener[] arrayTweener;
    public UITweener.Method method = UITweener.Method.EaseIn;

    /// <summary>
    /// 트윈 플레이
    /// </summary>
    void Play()
    {
        foreach (var item in arrayTweener)
        {
            item.style = style;
            item.method = method;
            // Resetting first makes each trigger replay the tween from its beginning.
            item.ResetToBeginning();
            item.PlayForward();
        }
    }

    void Start()
    {
        if (trigger == Trigger.ON_START)
        {
            Play();
        }
    }
    void OnEnable()
    {
        if (trigger == Trigger.ON_ENABLE)
        {
            Play();
        }
    }
}
