using UnityEngine;

public abstract class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
{
    private static T _instance;

    public static T I
    {
        get
        {
            if (!_instance)
            {
                Register(FindObjectOfType<T>(true));
            }
            return _instance;
        }
    }

    protected abstract void Init();

    protected void Awake()
    {
        if (_instance != this)
        {
            Register((T)this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private static void Register(T instance)
    {
        _instance = instance;
        instance.Init();
    }
}
