using UnityEngine;

/// <summary>
/// Scene-independent manager base. The first instance keeps itself across scene loads; later ones
/// destroy their object in InstanceCheck.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// Set once the application quits, so OnDestroy handlers can skip reaching a singleton.
    /// </summary>
    public static bool AppIsClosing { get; private set; }

    /// <summary>
    /// The live instance, else one found among the loaded objects, else a new one on its own object.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected bool InstanceCheck()
    {
        if (instance == null || instance == this)
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
            return true;
        }

        Destroy(gameObject);
        return false;
    }

    protected virtual void OnApplicationQuit()
    {
        AppIsClosing = true;
    }
}
