using UnityEngine;

/// <summary>
/// Instance is the Resources prefab named after T, instantiated once and kept across scene loads.
/// </summary>
public class PrefabSingleton<T> : MonoBehaviour where T : PrefabSingleton<T> {
    private static T _instance;

    public static T Instance {
        get {
            if (_instance == null) {
                var obj = Instantiate(Resources.Load<GameObject>(typeof(T).Name));
                DontDestroyOnLoad(obj);
                _instance = obj.GetComponent<T>();
            }
            return _instance;
        }
    }
}
