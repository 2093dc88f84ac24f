// Stand-in for Unity's UnityEngine.SceneManagement (imported by src, no member used).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
