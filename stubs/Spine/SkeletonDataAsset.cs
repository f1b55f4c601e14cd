// Stand-in for Spine's Unity runtime: the skeleton data asset. The scene builder fills it with
// animation names and durations through AddAnimation (the stand-in's own member).
public class SkeletonDataAsset
{
    Spine.SkeletonData skeletonData = new Spine.SkeletonData();

    public SkeletonDataAsset AddAnimation(string name, float duration)
    {
        skeletonData.animations.Add(new Spine.Animation(name, duration));
        return this;
    }

    public Spine.SkeletonData GetSkeletonData(bool quiet)
    {
        return skeletonData;
    }
}
