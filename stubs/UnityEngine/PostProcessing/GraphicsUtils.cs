// Stand-in for the post-processing package's UnityEngine.PostProcessing GraphicsUtils helper (not rebuilt).
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
