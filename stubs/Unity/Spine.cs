// Stand-in for the Spine runtime (Spine, Spine.Unity): a Skeleton keeps its skin name and colour,
// SkeletonMecanim gives a GameObject its skeleton. Nothing is drawn; any skin name is accepted.
using UnityEngine;

namespace Spine
{
    public class Skin
    {
        public Skin(string name) => Name = name;

        public string Name { get; }

        public override string ToString() => Name;
    }

    public class Skeleton
    {
        public Skin Skin { get; private set; }
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;

        public void SetSkin(string skinName) => Skin = new Skin(skinName);

        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public class SkeletonMecanim : MonoBehaviour
    {
        private Skeleton _skeleton;

        public Skeleton Skeleton => _skeleton ??= new Skeleton();

        public virtual void LateUpdate() { }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r;
            skeleton.G = color.g;
            skeleton.B = color.b;
            skeleton.A = color.a;
        }
    }
}
