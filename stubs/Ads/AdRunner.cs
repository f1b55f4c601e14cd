// Stand-in for the mobile ad SDK: hands the SDK's results back to the game on a later frame, from
// a runner object kept across scenes.
using System;
using System.Collections;
using UnityEngine;

namespace Ads
{
    public class AdRunner : MonoBehaviour
    {
        static AdRunner runner;

        public static void Later(Action action)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("AdRunner");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<AdRunner>();
            }
            runner.StartCoroutine(CoroutineLater(action));
        }

        static IEnumerator CoroutineLater(Action action)
        {
            yield return null;
            action();
        }
    }
}
