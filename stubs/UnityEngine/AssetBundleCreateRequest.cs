// Stands in for UnityEngine.AssetBundleCreateRequest (Unity engine): the AsyncOperation of AssetBundle.CreateFromMemory.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
        }

        // The bundle once the request is done; null before.
        public AssetBundle assetBundle
        {
            get { return isDone ? bundle : null; }
        }
    }
}
