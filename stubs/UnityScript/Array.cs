// Stands in for the UnityScript runtime's UnityScript.Lang.Array: the untyped, growable array of
// UnityScript code.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> m_items = new List<object>();
        public Array() { }
        public Array(params object[] items) { m_items.AddRange(items); }
        public int length { get { return m_items.Count; } }
        public object this[int index] { get { return m_items[index]; } set { m_items[index] = value; } }
        /// <summary>Appends and returns the new length.</summary>
        public int Push(object value) { m_items.Add(value); return m_items.Count; }
        public void Add(object value) { m_items.Add(value); }
        public void RemoveAt(int index) { m_items.RemoveAt(index); }
        public void Clear() { m_items.Clear(); }
        /// <summary>A typed .NET array of the items.</summary>
        public System.Array ToBuiltin(System.Type type)
        {
            System.Array result = System.Array.CreateInstance(type, m_items.Count);
            for (int i = 0; i < m_items.Count; i++) result.SetValue(m_items[i], i);
            return result;
        }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }
}
