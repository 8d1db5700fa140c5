// Stands in for the Unity engine's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject): there is no
// Java side here, so every object is plain and answers default values (or static fields set with SetStatic);
// calls are recorded.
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
        static readonly Dictionary<string, object> s_statics = new Dictionary<string, object>();
        static AndroidJavaObject() { Host.ResetHooks += () => s_statics.Clear(); }
        public T Get<T>(string fieldName) { return Default<T>(fieldName); }
        /// <summary>A value set with SetStatic (a test plays the device this way), else the default.</summary>
        public T GetStatic<T>(string fieldName)
        {
            object value;
            return s_statics.TryGetValue(m_className + "." + fieldName, out value) ? (T)value : Default<T>(fieldName);
        }
        public void SetStatic<T>(string fieldName, T value) { s_statics[m_className + "." + fieldName] = value; }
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
