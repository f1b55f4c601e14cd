// Stand-in for iTween: the tweens this project starts. Each call adds an iTween component to its
// target that animates it in Update, replaces a running tween of the same kind and removes
// itself at the end (sending "oncomplete" to the target).
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic, easeInExpo, easeOutExpo, easeOutBounce, easeOutElastic }
    public enum LoopType { none, loop, pingPong }

    enum Kind { MoveTo, MoveBy, Scale, Fade, Shake }

    Kind kind;
    Vector3 from, to, applied;
    Action<float> fade;
    float time, percent;
    bool reverse;
    EaseType easeType;
    LoopType loopType;
    string onComplete;

    static iTween Launch(GameObject target, Hashtable args, Kind kind)
    {
        StopKind(target, kind);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        // A boxed int or double under "time" (or "alpha", "y") makes these casts throw
        // InvalidCastException, whereas iTween itself converts such numbers to float before using
        // them.
        tween.time = args.Contains("time") ? (float)args["time"] : 1f;
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        tween.loopType = args.Contains("looptype") ? (LoopType)args["looptype"] : LoopType.none;
        tween.onComplete = (string)args["oncomplete"];
        return tween;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.MoveTo);
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
    }

    /// <summary>
    /// Moves by "amount" in world space, step by step, so it adds to any other movement.
    /// </summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        // iTween itself moves MoveBy by default in the target's local space (Space.Self), so for a
        // rotated target this stub's world-space step differs from it.
        Launch(target, args, Kind.MoveBy).to = (Vector3)args["amount"];
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Scale);
        tween.from = target.transform.localScale;
        tween.to = (Vector3)args["scale"];
    }

    /// <summary>
    /// Sets the scale from "scale" (or only its y from "y") and tweens back to the current one.
    /// </summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Scale);
        tween.to = target.transform.localScale;
        tween.from = args.Contains("scale") ? (Vector3)args["scale"] : tween.to;
        if (args.Contains("y"))
        {
            tween.from.y = (float)args["y"];
        }
        target.transform.localScale = tween.from;
    }

    /// <summary>
    /// Fades the alpha of the UI graphics and renderer materials of the target and its children.
    /// </summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Fade);
        float alpha = (float)args["alpha"];
        foreach (Graphic aGraphic in target.GetComponentsInChildren<Graphic>())
        {
            Color start = aGraphic.color;
            tween.fade += f => aGraphic.color = new Color(start.r, start.g, start.b, start.a + (alpha - start.a) * f);
        }
        foreach (Renderer aRenderer in target.GetComponentsInChildren<Renderer>())
        {
            Material material = aRenderer.material;
            Color start = material.color;
            tween.fade += f => material.color = new Color(start.r, start.g, start.b, start.a + (alpha - start.a) * f);
        }
    }

    /// <summary>
    /// Shakes the rotation by up to amount degrees, dying down over time, then restores it.
    /// </summary>
    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = new Hashtable();
        args["time"] = time;
        args["easetype"] = EaseType.linear;
        iTween tween = Launch(target, args, Kind.Shake);
        tween.from = target.transform.eulerAngles;
        tween.to = amount;
    }

    public static void Stop(GameObject target)
    {
        Stop(target, false);
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween aTween in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
        {
            aTween.Dispose();
        }
    }

    static void StopKind(GameObject target, Kind kind)
    {
        foreach (iTween aTween in target.GetComponents<iTween>())
        {
            if (aTween.kind == kind)
            {
                aTween.Dispose();
            }
        }
    }

    void Dispose()
    {
        enabled = false;
        Destroy(this);
    }

    void Update()
    {
        percent += Time.deltaTime / time;
        bool done = false;
        if (percent >= 1f)
        {
            if (loopType == LoopType.none)
            {
                done = true;
            }
            else
            {
                percent -= Mathf.Floor(percent);
                reverse = loopType == LoopType.pingPong && !reverse;
            }
        }
        Apply(done ? 1f : Ease(easeType, reverse ? 1f - percent : percent));
        if (done)
        {
            Dispose();
            if (onComplete != null)
            {
                gameObject.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Apply(float f)
    {
        Vector3 value = from + (to - from) * f;
        switch (kind)
        {
            case Kind.MoveTo: transform.position = value; break;
            case Kind.MoveBy: transform.position += value - applied; applied = value; break;
            case Kind.Scale: transform.localScale = value; break;
            case Kind.Fade: if (fade != null) fade(f); break;
            case Kind.Shake:
                Vector3 shake = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
                transform.eulerAngles = from + shake * (1f - f);
                break;
        }
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutCubic: t = 1f - t; return 1f - t * t * t;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
        }
        return t;
    }
}
