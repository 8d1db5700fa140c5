// Stands in for the Unity engine's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject): there is no
// Java side here, so every object is plain and answers default values; calls are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string m_className;
        public readonly object[] m_args;
        public readonly List<string> m_calls = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { m_className = className; m_args = args; }
        public void Call(string methodName, params object[] args) { m_calls.Add(methodName); }
        /// <summary>A new plain object for object results, else the default value.</summary>
        public T Call<T>(string methodName, params object[] args) { m_calls.Add(methodName); return Default<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { m_calls.Add(methodName); return Default<T>(methodName); }
        public T Get<T>(string fieldName) { return Default<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Default<T>(fieldName); }
        static T Default<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
