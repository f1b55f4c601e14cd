// Stand-in for the Spine runtime: an animation's name and duration.
namespace Spine
{
    public class Animation
    {
        internal string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }
}
