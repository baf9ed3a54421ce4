// Stand-in for UnityEngine.SceneManagement: src only imports the namespace; the app has one scene, the launcher.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name
        {
            get { return "Launcher"; }
        }
    }
}
