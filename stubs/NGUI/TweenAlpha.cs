// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's UI graphics.
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        foreach (Graphic aGraphic in GetComponents<Graphic>())
        {
            Color color = aGraphic.color;
            color.a = from + (to - from) * f;
            aGraphic.color = color;
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        // Reads the alpha of a Unity UI Graphic, where NGUI reads its widget's alpha.
        comp.from = go.GetComponent<Graphic>().color.a;
        comp.to = alpha;
        return comp;
    }
}
