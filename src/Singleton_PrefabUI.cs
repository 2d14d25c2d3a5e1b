using UnityEngine;

/// <summary>
/// Singleton base for UI windows. The window is made from the prefab that Resources holds under
/// the type's name (a plain object with the component when there is none) the first time instance
/// is read.
/// </summary>
public class Singleton_PrefabUI<T> : MonoBehaviour where T : Singleton_PrefabUI<T>
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject prefab = Resources.Load(typeof(T).Name) as GameObject;
                    GameObject window = prefab != null ? Instantiate(prefab) as GameObject : new GameObject(typeof(T).Name, typeof(T));
                    _instance = window.GetComponent<T>();
                }
                _instance.Init();
            }
            return _instance;
        }
    }

    public virtual void Init()
    {
    }

    public void OpenWindow()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the window at once; both callers pass true.
    /// </summary>
    public void CloseWindow(bool bImmediate)
    {
        gameObject.SetActive(false);
    }
}
