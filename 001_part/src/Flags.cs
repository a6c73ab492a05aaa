/*
 * A serializable set of string flags. The content list is the serialized form and the HashSet
 * answers lookups. Get and Set lazily rebuild the set from the list on first use, and Set then
 * updates both so they stay the same.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Flags : ISerializationCallbackReceiver {

    HashSet<string> _content = new HashSet<string>();

    bool initialized;
    public List<string> content;

    public void OnAfterDeserialize() {
        // A null list leaves the set unchanged.
        if (content == null) return;
        _content.Clear();
        for (int i = 0; i < content.Count; i++) {
            _content.Add(content[i]);
        }
    }

    public void OnBeforeSerialize() {
    }

    public void Set(string flag, bool value) {
        if (!initialized) Initialize();
        // Returns early when the flag already has the requested state, so the list never gets
        // duplicates or misses on removal.
        if (_content.Contains(flag) == value) return;

        if (value) {
            _content.Add(flag);
            content.Add(flag);
        } else {
            _content.Remove(flag);
            content.Remove(flag);
        }

    }

    void Initialize() {
        initialized = true;
        OnAfterDeserialize();
    }

    public bool Get(string flag) {
        if (!initialized) Initialize();

        return _content.Contains(flag);
    }

}
