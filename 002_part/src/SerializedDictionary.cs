/*
 * Keeps a dictionary as two parallel lists that Unity can serialize, plus a lookup Dictionary
 * built from them on first use. keys[i] pairs with values[i], and each write updates both lists at
 * the same index and the lookup together. Reads by key, enumeration and Contains go through the
 * lookup, while Count, ContainsKey, ContainsValue, CopyTo, Keys and Values read the lists
 * directly. Because the lookup field is not serialized, a freshly loaded instance builds it from
 * the loaded lists on its first read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class SerializedDictionary<T, T2>: IDictionary, ICollection, IEnumerable {


    [SerializeField]
    List<T> keys = new List<T>();

    [SerializeField]
    List<T2> values = new List<T2>();

    /// <summary>
    /// Stays null until the first read of lud; other members go through lud, so the lookup is built
    /// before it is used.
    /// </summary>
    Dictionary<T, T2> _lud;
    public Dictionary<T,T2> lud {
        get {
            if (this._lud == null) {
                startLud();
            }
            return this._lud;
        }
    }

    public bool IsFixedSize {
        get {
            return false;
        }
    }

    public bool IsReadOnly {
        get {
            return false;
        }
    }

    public ICollection Keys {
        get {
            return this.keys;
        }
    }

    public ICollection Values {
        get {
            return this.values;
        }
    }

    int ICollection.Count {
        get {
            return this.keys.Count;
        }
    }

    public bool IsSynchronized {
        get {
            return true;
        }
    }

    public object SyncRoot {
        get {
            return this;
        }
    }

    /// <summary>
    /// Finds the position with a linear search and removes that index from both lists so they stay
    /// aligned; a missing key changes nothing.
    /// </summary>
    public void Remove(T key) {
        int index = this.keys.IndexOf(key);
        if (index > -1)
        {
            this.keys.RemoveAt(index);
            this.values.RemoveAt(index);
            this.lud.Remove(key);
        }
    }

    /// <summary>
    /// Unlike Dictionary.Add, an existing key is not an error: its value is overwritten in the list
    /// and in the lookup.
    /// </summary>
    public void Add (T key, T2 value) {
        int index = this.keys.IndexOf(key);
        if (index == -1)
        {
            this.keys.Add(key);
            this.values.Add(value);
            this.lud[key] = value;
        }
        else {
            this.values[index] = value;
            this.lud[key] = value;
        }
    }

    public bool TryGetValue (T key, out T2 returned) {
        return this.lud.TryGetValue(key, out returned);
    }

    public int Count() {
        return this.keys.Count;
    }

    /// <summary>
    /// Rebuilds the lookup from the parallel lists, such as after Unity fills them from saved data.
    /// Surplus values are trimmed first. It walks from the last index down and skips a duplicate
    /// key or a key without a value; the entries below it still reach the lookup.
    /// </summary>
    public void startLud() {
        // The field is set first so that the lud getter used in the loop returns this new lookup
        // instead of calling startLud again.
        this._lud = new Dictionary<T, T2>();
        int count = this.keys.Count;
        int dif = this.values.Count-this.keys.Count;
        if (dif > 0)
        {
            this.values.RemoveRange(this.keys.Count, dif);
        }
        // Because the walk goes downward, the highest index wins for a repeated key: keys [a, b,
        // a] with values [1, 2, 3] give a = 3 and b = 2.
        while (count-- > 0) {
            try {
                this.lud.Add(this.keys[count], this.values[count]);
            } catch {
                continue;
            }
        }
    }

    #region IDictionary interface

    public void Add(object key, object value)
    {
        this.Add((T)key, (T2)value);
    }

    public void Clear() {
        this.keys.Clear();
        this.values.Clear();
        this.lud.Clear();
    }

    public bool Contains(object key) {
        return this.lud.ContainsKey((T)key);
    }

    public IDictionaryEnumerator GetEnumerator()
    {
        return this.lud.GetEnumerator();
    }

    public void Remove(object key) {
        this.Remove((T)key);
    }
    #endregion

    public void CopyTo (Array array, int index) {
        KeyValuePair<T, T2>[] dictionaryArray = array as KeyValuePair<T, T2>[];
        if (dictionaryArray == null && dictionaryArray == null) {
            throw new ArgumentException("Type mismatch or null exception");
        }
        if (index < 0) {
            throw new ArgumentOutOfRangeException("arrayIndex");
        }
        // The array needs room for every pair from index onward: with 3 entries and index 2 it
        // must hold at least 5 elements.
        if (array.Length - index < this.keys.Count) {
            throw new ArgumentException("Not enough elements after arrayIndex in the destination array.");
        }

        int j = -1;
        while (++j < this.keys.Count) {
            array.SetValue(new KeyValuePair<T,T2>(this.keys[j], this.values[j]), j + index);
        }
    }

    public bool ContainsKey(T key) {
        return this.keys.Contains(key);
    }

    public bool ContainsValue(T2 value) {
        return this.values.Contains(value);
    }

    #region IEnumerable interface

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.lud.GetEnumerator();
    }
    #endregion

    public T2 this[T key] {
        get {
            // A missing key throws KeyNotFoundException from the lookup instead of returning a
            // default value.
            return this.lud[key];
        }
        set {
            int index = this.keys.IndexOf(key);
            if (index == -1)
            {
                this.keys.Add(key);
                this.values.Add(value);
            }
            else {
                this.values[index] = value;
            }
            this.lud[key] = value;
        }
    }
    
    #region IDictionary indexer

    public object this[object key]
    {
        get
        {
            return this[(T)key];
        }
        set
        {
            this[(T)key] = (T2)value;
        }
    }
    #endregion
}
