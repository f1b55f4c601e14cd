/*
 * Each AddHash_ helper sets one iTween argument and returns the table. The table is created when
 * null, so a chain can start from null, as N5UIFlyup does. The keys are iTween's own argument
 * names, so a wrong spelling would go unnoticed by the compiler.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds iTween argument tables.
/// </summary>
public class LsUtiliTween
{
    static Hashtable AddHash(Hashtable inHash, string inKey, object inValue)
    {
        if (inHash == null)
        {
            inHash = new Hashtable();
        }
        // Indexer assignment overwrites a key that is already set, where Hashtable.Add would throw
        // on a duplicate.
        inHash[inKey] = inValue;
        return inHash;
    }

    public static Hashtable AddHash_position(Hashtable inHash, Vector3 inPosition) { return AddHash(inHash, "position", inPosition); }
    public static Hashtable AddHash_scale(Hashtable inHash, Vector3 inScale) { return AddHash(inHash, "scale", inScale); }
    public static Hashtable AddHash_amount(Hashtable inHash, Vector3 inAmount) { return AddHash(inHash, "amount", inAmount); }
    public static Hashtable AddHash_y(Hashtable inHash, float inY) { return AddHash(inHash, "y", inY); }
    public static Hashtable AddHash_alpha(Hashtable inHash, float inAlpha) { return AddHash(inHash, "alpha", inAlpha); }
    public static Hashtable AddHash_time(Hashtable inHash, float inTime) { return AddHash(inHash, "time", inTime); }
    public static Hashtable AddHash_easetype(Hashtable inHash, iTween.EaseType inEaseType) { return AddHash(inHash, "easetype", inEaseType); }
    public static Hashtable AddHash_looptype(Hashtable inHash, iTween.LoopType inLoopType) { return AddHash(inHash, "looptype", inLoopType); }
    /// <summary>
    /// iTween calls this method by name on the tweened object when the tween finishes.
    /// </summary>
    public static Hashtable AddHash_oncomplete(Hashtable inHash, string inMethod) { return AddHash(inHash, "oncomplete", inMethod); }

    /// <summary>
    /// Stops and removes the tweens of the object and all its children.
    /// </summary>
    public static void RemoveTweenRecursive(GameObject inTarget)
    {
        // The true argument makes iTween stop the tweens of all children as well.
        iTween.Stop(inTarget, true);
    }
}
