using UnityEngine;

/// <summary>
/// Generic singleton base for components. Instance finds the scene's component or makes one on a
/// new GameObject, and runs its Init once when it first hands it out. Clearing instance makes the
/// next Instance access start fresh.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                instance.Init();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
    }

    public virtual void Init()
    {
    }
}
