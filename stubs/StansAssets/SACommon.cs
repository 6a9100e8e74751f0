// Stand-in for Stan's Assets' common layer (SA.Common.Pattern.Singleton<T>, SA.Common.Models.Result/Error) shared by
// Android Native and IOS Native.
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>A MonoBehaviour kept on its own DontDestroyOnLoad GameObject: the one already there, else made on first use.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null && GameObject.Find(typeof(T).Name) != null)
                    _instance = GameObject.Find(typeof(T).Name).GetComponent<T>();
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public int Code;
        public string Message;

        public Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public override string ToString()
        {
            return Code + ": " + Message;
        }
    }

    public class Result
    {
        public Error Error;

        public Result()
        {
        }

        public Result(Error error)
        {
            Error = error;
        }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }
    }
}
