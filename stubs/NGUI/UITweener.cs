// Stand-in for NGUI's UITweener: the base of the tweens, driven each frame while enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    public Style style = Style.Once;
    public Method method = Method.Linear;
    public float duration = 1f;

    float factor;
    float direction = 1f;

    public void ResetToBeginning()
    {
        factor = direction < 0f ? 1f : 0f;
        OnUpdate(Ease(factor));
    }

    public void PlayForward()
    {
        direction = 1f;
        enabled = true;
    }

    void Update()
    {
        // Uses scaled Time.deltaTime, while NGUI tweens ignore the time scale by default.
        factor += duration > 0f ? direction * Time.deltaTime / duration : direction;
        if (style == Style.Loop && factor > 1f)
        {
            factor -= Mathf.Floor(factor);
        }
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = factor > 1f ? 2f - factor : -factor;
            direction = -direction;
        }
        bool finished = style == Style.Once && (direction > 0f ? factor >= 1f : factor <= 0f);
        factor = Mathf.Clamp01(factor);
        OnUpdate(Ease(factor));
        // Finishing only disables the tween; unlike NGUI, no onFinished callbacks fire.
        if (finished)
        {
            enabled = false;
        }
    }

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
            case Method.EaseOut: return Mathf.Sin(0.5f * Mathf.PI * f);
            case Method.EaseInOut: return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
            case Method.BounceIn: return Bounce(f);
            case Method.BounceOut: return 1f - Bounce(1f - f);
        }
        return f;
    }

    static float Bounce(float f)
    {
        if (f < 1f / 2.75f) return 7.5625f * f * f;
        if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
        if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
        f -= 2.625f / 2.75f;
        return 7.5625f * f * f + 0.984375f;
    }

    protected abstract void OnUpdate(float f);

    /// <summary>
    /// Adds the tween if missing and plays it once from the start over the duration.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.style = Style.Once;
        comp.duration = duration;
        comp.factor = 0f;
        comp.direction = 1f;
        comp.enabled = true;
        return comp;
    }
}
