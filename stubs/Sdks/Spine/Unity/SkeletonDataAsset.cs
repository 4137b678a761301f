// Stand-in for the Spine-Unity runtime's SkeletonDataAsset (Spine.Unity): no exported data, one blank SkeletonData.
namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
        private SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                _skeletonData = new SkeletonData("blank");
            }
            return _skeletonData;
        }
    }
}
