using UnityEngine;

/// <summary>
/// Base for components reached through a static Instance: the cached one, else one found in the
/// scene, else a new object holding T.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return _instance;
        }
    }
}
