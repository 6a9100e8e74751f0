using UnityEngine;

/// <summary>
/// 씬에 하나만 있는 매니저 : 있으면 찾고 없으면 만들어서 씬이 바뀌어도 유지한다.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a destroyed one is found or made again.
            if (instance == null)
            {
                // 씬에 놓인 것은 형식 이름의 오브젝트로 찾는다.
                GameObject _obj = GameObject.Find(typeof(T).Name);
                instance = (_obj != null) ? _obj.GetComponent<T>() : null;
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
