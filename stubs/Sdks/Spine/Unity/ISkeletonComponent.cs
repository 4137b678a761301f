// Stand-in for the Spine-Unity runtime's ISkeletonComponent (Spine.Unity).
namespace Spine.Unity
{
    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }
}
