/*
 * Keeps a static map from event name to listener objects that lasts until the program ends.
 * Broadcast searches each listener's runtime type, then its base types, for the first declared
 * instance method named after the event, and invokes it with the arguments. AddListener registers
 * an object for one event. RemoveListener drops it from every event at once, as N5EnemyForce does
 * from OnDestroy.
 */
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Events by name: a broadcast calls the listeners' method of the same name with its arguments.
/// </summary>
public class LsEventListener
{
    /// <summary>
    /// DeclaredOnly limits each GetMethod call to one type, so the loop in Broadcast walks the base
    /// chain itself and still finds private methods declared on base classes.
    /// </summary>
    private const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static Dictionary<string, List<object>> dicListener = new Dictionary<string, List<object>>();

    public static void AddListener(string inEvent, object inListener)
    {
        List<object> list;
        if (dicListener.TryGetValue(inEvent, out list) == false)
        {
            list = new List<object>();
            dicListener.Add(inEvent, list);
        }
        // An object is added at most once per event, compared by reference, so repeating
        // AddListener has no effect.
        if (list.Exists(item => ReferenceEquals(item, inListener)) == false)
        {
            list.Add(inListener);
        }
    }

    public static void RemoveListener(object inListener)
    {
        foreach (List<object> list in dicListener.Values)
        {
            list.RemoveAll(item => ReferenceEquals(item, inListener));
        }
    }

    /// <summary>
    /// Listeners on inactive objects are called too; destroyed ones are skipped.
    /// </summary>
    public static void Broadcast(string inEvent, params object[] args)
    {
        List<object> list;
        if (dicListener.TryGetValue(inEvent, out list) == false)
        {
            return;
        }
        // The loop runs over a copy, so a listener may add or remove listeners during its call
        // without breaking the iteration.
        foreach (object listener in list.ToArray())
        {
            // Unity's overloaded == reports a destroyed object as null even though the reference
            // is set.
            if (listener is UnityEngine.Object unityObject && unityObject == null)
            {
                continue;
            }
            for (System.Type type = listener.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(inEvent, flags);
                if (method != null)
                {
                    // DoNotWrapExceptions lets an exception thrown by the listener surface as
                    // itself rather than inside a TargetInvocationException.
                    method.Invoke(listener, BindingFlags.DoNotWrapExceptions, null, args, null);
                    break;
                }
            }
        }
    }
}
