/*
 * Gives each MonoBehaviour type T one shared instance. The first read of instance builds a new
 * GameObject carrying T, kept across scene loads, with double-checked locking on _lock.
 */
using UnityEngine;

namespace SingletonPattern  {
//singleton pattern
 public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static volatile T _instance = null;
    private static object _lock = new object();
    
    public static T instance
    {
        get
        {
                // Unity's == treats a destroyed component as null, so after the object is
                // destroyed the next read builds a new one.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            GameObject go = new GameObject();
                            _instance = go.AddComponent<T>();
                            go.name = typeof(T).ToString() + " singleton";
                            GameObject.DontDestroyOnLoad(go);
                        }
                    }

                }
            return _instance;
        }
    }
}
}
