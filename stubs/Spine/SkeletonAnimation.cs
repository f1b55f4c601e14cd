// Stand-in for Spine's Unity runtime: SkeletonAnimation plays one named animation of its
// skeleton data; nothing is drawn.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public string AnimationName;

    /// <summary>
    /// Rebuilds the skeleton: the animation starts again from its beginning.
    /// </summary>
    public void Reset()
    {
    }
}
