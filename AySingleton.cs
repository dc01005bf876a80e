/*
 * Base for components of which only one should exist. The first to Awake becomes the static
 * instance and survives scene loads, while later copies destroy their own GameObject. instance is
 * null until that first Awake and again after DestroyInstance.
 */
using UnityEngine;

public class AySingleton<T> : MonoBehaviour where T : AySingleton<T> {
    private static T _instance;

    public static T instance
    {
        get
        {
            return _instance;
        }
    }

    public static void DestroyInstance()
    {
        if (_instance != null)
        {
            
            _instance.SingletonDestroy();

            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
            DontDestroyOnLoad(this);
            SingletonAwake();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void SingletonAwake()
    {
    }

    protected virtual void SingletonDestroy()
    {
    }
}
