// Stand-in for the Spine runtime: skeleton data holding the animations.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        internal List<Animation> animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            return animations.Find(item => item.name == animationName);
        }
    }
}
