// Stand-in for Unity's script runtime as the scripts in src/ call it: UnityScript.Lang.Array. Plain C#. Not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();
        public Array() { }
        public Array(IEnumerable items) { foreach (var i in items) this.items.Add(i); }
        public int length => items.Count;
        public object this[int index]
        {
            get => items[index];
            set
            {
                while (items.Count <= index) items.Add(null);
                items[index] = value;
            }
        }
        public void Add(object value) => items.Add(value);
        public void clear() => items.Clear();
        public void Clear() => items.Clear();
        public void RemoveAt(int index) => items.RemoveAt(index);
        public System.Array ToBuiltin(Type type)
        {
            var a = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
            return a;
        }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
