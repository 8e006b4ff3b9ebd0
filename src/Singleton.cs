/*
 * Generic lazy accessor for a single MonoBehaviour of type T. The first read of Instance finds one
 * in the scene; if there is none, it creates a GameObject with T added, parents it under the
 * controllers container when one exists, and keeps it across scene loads. The lookup runs under a
 * lock and the result is cached in a static field for each T. After OnApplicationQuit fires,
 * Instance returns null so nothing is recreated during shutdown.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour { // Put class name inside <>
    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    
    public static T Instance {
        get {
            if (applicationIsQuitting) {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit." +
                                 " Won't create again - returning null.");
                return null;
            }
            
            lock (_lock) {
                if (_instance == null) {
                    _instance = (T) FindObjectOfType(typeof(T));
                    
                    // With more than one in the scene, an error is logged and the one
                    // FindObjectOfType returned is used. It is already cached, so this check does
                    // not run again.
                    if (FindObjectsOfType(typeof(T)).Length > 1) {
                        Debug.LogError("Game Error: More then One singleton on scene.");
                        return _instance;
                    }



                    if (_instance == null) {
                        GameObject singleton = new GameObject();
                        GameObject controllerObj = GameController.ReturnGameObjectFromTag(GameTagObject.ControllersContainer);
                        if (controllerObj) {
                            singleton.transform.parent = controllerObj.transform;
                        }
                        _instance = singleton.AddComponent<T>();
                        singleton.name = typeof(T).ToString();
                        
                        // Only instances created here are kept across scene loads; instances found
                        // in the scene are not.
                        DontDestroyOnLoad(singleton);
                    }
                }
                
                return _instance;
            }
        }
    }

    public void OnApplicationQuit() {
        // The flag is static for each T, so once set it stays set for the rest of the session.
        applicationIsQuitting = true;
    }
}
