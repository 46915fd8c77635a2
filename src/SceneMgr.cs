/*
 * Keeps one persistent scene loader that switches the active scene by name and reports its name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMgr : MonoSingleton<SceneMgr>
{
    private void Awake()
    {
        InstanceCheck();
    }

    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }
}
