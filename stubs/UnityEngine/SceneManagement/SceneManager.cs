// Stand-in for UnityEngine.SceneManagement (Unity engine): only one scene exists; present so `using UnityEngine.SceneManagement;` compiles.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Debug.Log("LoadScene " + sceneName); }
	}
}
