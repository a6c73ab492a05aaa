/*
 * Draws an in-game IMGUI debug panel with two parts: a fixed save-file panel that calls SaveObject
 * to load, delete, copy, start a new game or refresh, and a scrollable, searchable editor for the
 * public instance fields of the other MonoBehaviours on the SaveObject's GameObject. Each field
 * type is mapped, once per type, to a drawing function that renders the value and returns the
 * edited one, and reflection writes that value back. Dictionaries, lists, arrays, other
 * collections and plain classes recurse into the same mapping. All draw methods share the static
 * x/y cursor and the compressAsKey, compressAsValue and withoutName flags, so each must move x
 * back and advance y consistently. Background boxes are queued during one OnGUI pass and drawn at
 * the start of the next, once maxX is known.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

#region Usage
//    Add this script to a GameObject.  The script will display UI for the SaveObject.

//    Use Search to find variables within SaveObject.
#endregion

public class SaveObjectIngameInspector : MonoBehaviour
{

    #region display data
    /// <summary>
    /// Row step in pixels. Many offsets derive from it by integer division: lineHeight / 4 is 5 and
    /// lineHeight / 2 is 11.
    /// </summary>
    int lineHeight = 22;
    /// <summary>
    /// Drawing cursor shared by every Show method. Each one draws at the current x,y and advances
    /// y. Nested content shifts x by indent and must shift it back, or every later row drifts
    /// sideways.
    /// </summary>
    static int y;
    static int x;
    /// <summary>
    /// Name of the control focused at the start of the previous GetAllProps pass. CacheFocus
    /// compares against it to detect that focus has just left a field.
    /// </summary>
    string lastFocus;
    /// <summary>
    /// Text typed into the focused field, carried across passes, because the field is otherwise
    /// handed the unedited value each pass.
    /// </summary>
    string cachedString;
    /// <summary>
    /// Set at the end of each pass when the focused control differs from lastFocus. While it is
    /// true, CacheFocus shows the stored value instead of cachedString.
    /// </summary>
    bool isNewFocus;

    /// <summary>
    /// Cache of type to drawing function, filled lazily by GetHowToShowVariableFromType. The nested
    /// lambdas look their element types up here as well.
    /// </summary>
    Dictionary<Type, Func<object, object>> showVariableLookup = new Dictionary<Type, Func<object, object>>();
    
    /// <summary>
    /// Raw search text. searchString2 is its lowercased copy, refreshed only when the text changes.
    /// </summary>
    string searchString = "";
    string searchString2;
    /// <summary>
    /// Lowercased field and component names that matched during the last renew pass. Later passes
    /// show only these.
    /// </summary>
    HashSet<string> shownItems = new HashSet<string>();

    int indent = 20;

    GameObject goToShow;
    GameObject target;
    GUIStyle title;
    Vector2 scrollPosition;
    /// <summary>
    /// Scroll content height: the final y of the previous pass plus 300.
    /// </summary>
    int lastY;
    #endregion
    
    #region GUIDrawRect
    /// <summary>
    /// Parallel lists of boxes queued by GUIDrawRectOnNext in one pass and drawn by GUIDrawRect in
    /// the next.
    /// </summary>
    static List<Rect> nextBoxes = new List<Rect>();
    static List<Color> nextColors = new List<Color>();

    /// <summary>
    /// Rightmost queued box edge below 3000, used to stretch every drawn box to a common right
    /// edge.
    /// </summary>
    static float maxX = 0;
    #endregion

    #region Save Operations
    /// <summary>
    /// File name typed in the save panel.
    /// </summary>
    string nextSave = "";
    #endregion

    bool activated = true;

    #region Save Object UI
    void ShowSaveObjectUI()
    {
        // Read once per OnGUI event. CacheFocus commits a focused field's text only during the
        // event whose key is Return.
        userHasHitReturn = Event.current.keyCode == KeyCode.Return;
        x = 10;
        y = 10;
        // Panel background eight rows tall, drawn immediately rather than queued.
        GUIDrawRectNow(new Vector2(x, y), new Vector2(x + 180, y + (lineHeight * 8)), new Color(0, 0, 0, 0.2f));
        // If the field is emptied, it is refilled with the current save name on the next event.
        if (nextSave == "")
        {
            nextSave = SaveObject.saveName;
        }
        GUI.Label(new Rect(x, y, 180, 20), "SaveObject", title);
        y += lineHeight;
        GUI.Label(new Rect(x, y, 180, 20), "Selected File:");
        y += lineHeight;
        nextSave = GUI.TextField(new Rect(x, y, 180, 20), nextSave);
        y += lineHeight;
        if (GUI.Button(new Rect(x, y, 180, 20), "Load Selected File"))
        {
            SaveObject.Load(nextSave);
        }
        y += lineHeight;
        if (GUI.Button(new Rect(x, y, 180, 20), "Delete Selected File"))
        {
            SaveObject.Delete(nextSave);
            // Deleting the file that is currently in use reloads it under the same name.
            if (nextSave == SaveObject.saveName)
            {
                SaveObject.Load(nextSave);
            }
        }
        y += lineHeight;
        if (GUI.Button(new Rect(x, y, 180, 20), "Save to Selected File"))
        {
            SaveObject.CopyTo(nextSave, "");
        }
        y += lineHeight;
        if (GUI.Button(new Rect(x, y, 180, 20), "New Game with current"))
        {
            SaveObject.NewGame();
        }
        y += lineHeight;
        if (GUI.Button(new Rect(x, y, 180, 20), "Refresh"))
        {
            SaveObject.Refresh();
        }
    }

    void OnEnable()
    {
        // The editor below lists the components of this GameObject.
        target = SaveObject.GetInstance().gameObject;
    }
    #endregion

    #region Entry
    /// <summary>
    /// Draws the search row and scroll view, replays the previous pass's queued boxes, then walks
    /// each component on target and its public instance fields through the type-to-drawer mapping.
    /// </summary>
    void GetAllProps()
    {
        // Captured before any control is drawn, so every CacheFocus call in this pass compares
        // against the same name.
        focusedControl = GUI.GetNameOfFocusedControl();
        
        y = 10;
        x = 230;
        // Box 0 is the search-row box queued in the previous pass. It is drawn outside the scroll
        // view so it stays fixed.
        GUIDrawRect(0);
        GUI.Label(new Rect(x - indent, y, 200, 20), "Search", title);
        string thisSearch = searchString;
        GUI.SetNextControlName("search");
        searchString = GUI.TextField(new Rect(x + 150, y, 100, 20), searchString);
        // A changed search clears earlier matches and makes the next pass a renew pass, where
        // SearchOkay rebuilds shownItems.
        if (searchString != thisSearch)
        {
            shownItems.Clear();
            renewSearch = true;
            searchString2 = searchString.ToLower();
        }
        y += 30;

        // The viewport is 1220 by 900. The content height comes from the previous pass, because
        // this pass's height is not yet known.
        scrollPosition = GUI.BeginScrollView(new Rect(0, y, 1220, 900), scrollPosition, new Rect(0, y, 1000, lastY));
        
        
        // Draws from the last queued box down to index 1. Inner boxes are queued before their
        // enclosing ones, so reverse order paints the outer boxes first and the inner ones on top.
        for (int b = nextBoxes.Count; b-->1;)
        {
            GUIDrawRect(b);
        }
        nextBoxes.Clear();
        nextColors.Clear();
        // Becomes index 0 of the new queue. y is 40 here, so the box covers the search row at y
        // 10.
        GUIDrawRectOnNext(new Vector2(x - indent, y - 30), new Vector2(x + 250, y + lineHeight - 30), new Color(0, 0, 0, 0.2f));
        maxX = 0;

        MonoBehaviour[] mbs = target.GetComponents<MonoBehaviour>();

        int loop = -1;
        while (++loop < mbs.Length)
        {
            int thisY = y;
            MonoBehaviour mb = mbs[loop];
            string mbName = mb.GetType().Name;
            // Neither the inspector itself nor SaveObject is listed.
            if (mb == this || mb is SaveObject)
                continue;

            // During a renew pass every component header is drawn, so its fields can be tested.
            // Afterwards a header stays only if its name or one of its fields was recorded.
            if (!SearchOkay(mbName) && !renewSearch)
            {
                continue;
            }

            GUI.Label(new Rect(x - indent, y, 200, 20), mbName, title);
            y += lineHeight;
            
            FieldInfo[] fis = mb.GetType().GetFields();

            int loop2 = -1;
            int fisLength = fis.Length;
            while (++loop2 < fisLength)
            {
                FieldInfo field = fis[loop2];

                // Static fields are skipped. The field name must match the search, or have matched
                // in the last renew pass.
                if (!field.IsPublic || field.IsStatic || !SearchOkay(field.Name, mbName))
                {
                    continue;
                }
                Func<object, object> myFunction = GetHowToShowVariableFromType(field.FieldType);
                if (myFunction == null)
                {
                    continue;
                }
                FieldInfoWrapper(mb, field, myFunction);

            }
            // Queues the component's box from its header row down to the current y.
            GUIDrawRectOnNext(new Vector2(x - indent, thisY), new Vector2(x + 250, y), new Color(0, 0, 0, 0.2f));
            y += lineHeight / 2;
        }

        
        string focused = GUI.GetNameOfFocusedControl();
        // Focus change is judged against the control focused at the start of the previous pass.
        isNewFocus = focused != lastFocus;
        lastFocus = focusedControl;
        GUI.EndScrollView();
        lastY = y + 300;
        // The renew pass lasts exactly one OnGUI event.
        renewSearch = false;
    }

    /// <summary>
    /// Matching is case-insensitive. An empty search shows everything. When a field name matches,
    /// its componentName is also recorded, so the component's header survives once renewSearch
    /// is false again.
    /// </summary>
    bool SearchOkay(string itemName, string componentName = "")
    {
        itemName = itemName.ToLower();
        if (searchString == "")
        {
            return true;
        }
        if (renewSearch)
        {
            // Substring match against the lowercased search, e.g. "gold" matches "playergold".
            bool ret = itemName.Contains(searchString2);
            if (ret)
            {
                shownItems.Add(itemName);
                if (componentName != "")
                {
                    shownItems.Add(componentName.ToLower());
                }
            }
            return ret;
        }
        else
        {
            // Outside a renew pass only names recorded earlier pass.
            return shownItems.Contains(itemName);
        }
    }

    /// <summary>
    /// Resolves, and caches per type in this inspector's table, the function that
    /// draws a value and returns the possibly edited value. The order of the checks matters: arrays
    /// and lists implement ICollection&lt;&gt; too, so IList&lt;&gt; must be tested first, and
    /// string must come after the collection checks only because it implements neither generic
    /// interface.
    /// </summary>
    Func<object, object> GetHowToShowVariableFromType(Type type)
    {
        Func<object, object> ret = null;
        if (!showVariableLookup.TryGetValue(type, out ret))
        {
            if (type.IsEnum)
            {
                ret = ShowEnum;
            }
            else if (type.GetInterface("IDictionary") != null)
            {
                // The type is expected to carry two generic arguments, key then value, as
                // Dictionary<K,V> does.
                Type keyType = type.GetGenericArguments()[0];
                Type valueType = type.GetGenericArguments()[1];
                // Passing the concrete dictionary type lets ShowDictionary create an instance when
                // the field is null.
                var minf = this.GetType().GetMethod("ShowDictionary", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(keyType, valueType, type);
                ret = (o) =>
                {
                    // Key and value drawers are resolved on each call; after the first call they
                    // come from the cache.
                    return minf.Invoke(this, new object[]
                    {
                            o,
                            GetHowToShowVariableFromType(keyType),
                            GetHowToShowVariableFromType(valueType)
                    });
                };
            }
            else if (ImplementsInterfaces(type, typeof(IList<>)))
            {
                // Arrays have no generic arguments, so their element type comes from
                // GetElementType.
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var minf = this.GetType().GetMethod("ShowList", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(elementType, type);
                ret = (o) =>
                {
                    return minf.Invoke(this, new object[]
                    {
                            o,
                            GetHowToShowVariableFromType(elementType)
                    });
                };
            }
            else if (ImplementsInterfaces(type, typeof(ICollection<>)))
            {
                Type elementType = type.GetGenericArguments()[0];
                var minf = this.GetType().GetMethod("ShowCollection", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(elementType, type);
                ret = (o) =>
                {
                    return minf.Invoke(this, new object[]
                    {
                            o,
                            GetHowToShowVariableFromType(elementType)
                    });
                };
            }
            else if (type == typeof(String))
            {
                ret = ShowString;
            }
            else if (type == typeof(int))
            {
                ret = ShowInt;
            }
            else if (type == typeof(double))
            {
                ret = ShowDouble;
            }
            else if (type == typeof(long))
            {
                ret = ShowLong;
            }
            else if (type == typeof(float))
            {
                ret = ShowFloat;
            }
            else if (type == typeof(bool))
            {
                ret = ShowBool;
            }
            else if (type == typeof(ObscuredString))
            {
                ret = ShowObscuredString;
            }
            else if (type == typeof(ObscuredInt))
            {
                ret = ShowObscuredInt;
            }
            else if (type == typeof(ObscuredDouble))
            {
                ret = ShowObscuredDouble;
            }
            else if (type == typeof(ObscuredLong))
            {
                ret = ShowObscuredLong;
            }
            else if (type == typeof(ObscuredFloat))
            {
                ret = ShowObscuredFloat;
            }
            else if (type == typeof(ObscuredBool))
            {
                ret = ShowObscuredBool;
            }
            else
            {
                // Any other type is drawn field by field by ShowGeneric, which again uses this
                // mapping for each public field.
                var minf = this.GetType().GetMethod("ShowGeneric", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(type);
                ret = (o) =>
                {
                    return minf.Invoke(this, new object[]
                    {
                            o
                    });
                };
            }
            showVariableLookup.Add(type, ret);
        }
        return ret;
    }

    /// <summary>
    /// True when any generic interface of type has one of the given open generic definitions, e.g.
    /// int[] against IList&lt;&gt; through IList&lt;int&gt;.
    /// </summary>
    bool ImplementsInterfaces(Type type, params Type[] intrfaces)
    {

        Type[] typeInterfaces = type.GetInterfaces();
        var loop = typeInterfaces.Length;
        while (loop-- > 0)
        {
            Type intr = typeInterfaces[loop];
            if (intr.IsGenericType)
            {
                var loop2 = intrfaces.Length;
                while (loop2-- > 0)
                {
                    if (intr.GetGenericTypeDefinition() == intrfaces[loop2])
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    #region Show Methods
    #region Primitive Types
    object ShowBool(object orig)
    {
        // The returned bool is boxed and written back by the caller.
        return GUI.Toggle(new Rect(x + 235, y, 10, 20), (bool)orig, "");
    }
    object ShowObscuredBool(object orig)
    {
        return (ObscuredBool)GUI.Toggle(new Rect(x + 235, y, 10, 20), (bool)(ObscuredBool)orig, "");
    }
    object ShowFloat(object orig)
    {
        float myValue;
        // Unparsable text keeps the old value: typing "1.5x" and pressing Return leaves the field
        // unchanged.
        if (!float.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out myValue))
        {
            myValue = (float)orig;
        }
        return myValue;
    }
    object ShowObscuredFloat(object orig)
    {
        ObscuredFloat myValue;
        // The parsed float is converted to the obscured type. A failed parse returns the original
        // obscured value.
        if (!float.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out float parsed))
        {
            myValue = (ObscuredFloat)orig;
        } else
        {
            myValue = parsed;
        }
        return myValue;
    }

    object ShowInt(object orig)
    {
        int myInt;
        if (!int.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out myInt))
        {
            myInt = (int)orig;
        }
        return myInt;
    }
    object ShowObscuredInt(object orig)
    {
        ObscuredInt myInt;
        if (!int.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out int parsed))
        {
            myInt = (ObscuredInt)orig;
        } else
        {
            myInt = parsed;
        }
        return myInt;
    }

    object ShowLong(object orig)
    {
        long myLong;
        if (!long.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out myLong))
        {
            myLong = (long)orig;
        }
        return myLong;
    }
    object ShowObscuredLong(object orig)
    {
        ObscuredLong myLong;
        if (!long.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out long parsed))
        {
            myLong = (ObscuredLong)orig;
        } else
        {
            myLong = parsed;
        }
        return myLong;
    }

    object ShowDouble(object orig)
    {
        double myDouble;
        if (!double.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out myDouble))
        {
            myDouble = (double)orig;
        }
        return myDouble;
    }
    object ShowObscuredDouble(object orig)
    {
        ObscuredDouble myDouble;
        if (!double.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x + 200, y, 50, 20), str), orig.ToString()), out double parsed))
        {
            myDouble = (ObscuredDouble)orig;
        } else
        {
            myDouble = parsed;
        }
        return myDouble;
    }

    object ShowString(object orig)
    {
        // A null string is treated as empty, so after drawing the field holds "" instead of null.
        if (orig == null)
        {
            orig = "";
        }
        string myString = CacheFocus((o) => GUI.TextField(new Rect(x + 150, y, 100, 20), o), orig.ToString());
        return myString;
    }
    object ShowObscuredString(object orig)
    {
        if (orig == null)
        {
            orig = "";
        }
        string myString = CacheFocus((o) => GUI.TextField(new Rect(x + 150, y, 100, 20), o), orig.ToString());
        return (ObscuredString)myString;
    }

    string realCached;
    bool userHasHitReturn;


    object ShowEnum(object orig)
    {
        // Uses the same position-based name as CacheFocus, so this detects whether the enum's own
        // text field is focused.
        string controlName = y.ToString() + x.ToString();
        if (focusedControl == controlName)
        {
            // While focused, the field shows the numeric value, e.g. "1" instead of the member
            // name. This makes the typed text parse as an int.
            orig = Convert.ChangeType(orig, Enum.GetUnderlyingType(orig.GetType()));
        }
        int myEnum;
        if (!int.TryParse(CacheFocus((str) => GUI.TextField(new Rect(x+150, y, 100, 20), str), orig.ToString()), out myEnum))
        {
            // When the field is not focused it shows the member name, which does not parse. The
            // current value is kept as its int.
            myEnum = (int)orig;
        }
        return myEnum;
    }
    #endregion
    #region Dictionary
    /// <summary>
    /// Draws each key and value on one row, with "+" to add an entry and "-" to remove one. T3 is
    /// the concrete dictionary type used when the field is null. Keys edited in place are applied
    /// after the drawing loop.
    /// </summary>
    object ShowDictionary<T, T2, T3>(object dict, Func<object, object> showType1, Func<object, object> showType2)
    {
        IDictionary<T, T2> dic = (IDictionary<T, T2>)dict;
        if (dic == null)
        {
            dic = (IDictionary<T, T2>)Activator.CreateInstance(typeof(T3));
        }
        List<T> keys;
        int loop;
        int cou;
        if (GUI.Button(new Rect(x + 230, y, 20, 20), "+"))
        {

            // New keys come from CreateInstanceOf. Strings get a count suffix, so repeated adds
            // produce distinct keys; a key already there is not added again.
            T key = CreateInstanceOf<T>(dic.Count);
            T2 value = CreateInstanceOf<T2>(0);

            if (!dic.ContainsKey(key))
                dic.Add(key, value);
        }
        // Snapshot of the keys, so entries can be removed and reassigned while iterating.
        keys = new List<T>(dic.Keys);
        loop = -1;
        cou = keys.Count;
        x += indent;
        int yThis = y;
        List<KeyValuePair<T, T2>> swapBack = null;
        List<T> toChange = null;
        bool fixKeyValues = false;
        try
        {
            while (++loop < cou)
            {
                // The key list is a copy, so removing here does not disturb the loop. The removed
                // entry is simply not drawn.
                if (GUI.Button(new Rect(x - indent - 1, y + 6 + lineHeight, 14, 14), "-"))
                {
                    dic.Remove(keys[loop]);
                    continue;
                }
                // The key is drawn 150 px to the left. ShowGeneric adds the 150 back for class
                // keys, and FieldInfoWrapper offsets their fields.
                x -= 150;

                compressAsValue = false;
                compressAsKey = true;
                y += lineHeight + 4;
                int yReset = y;

                // One-shot flag read by ShowGeneric, so a class key starts on this row instead of
                // the next.
                withoutName = true;

                T key = (T)showType1.Invoke(keys[loop]);

                // The non-short-circuit | makes every key after the first changed one be recorded
                // as well. All of them are then removed and re-added after the loop.
                if (!EqualityComparer<T>.Default.Equals(key, keys[loop]) | fixKeyValues)
                {
                    fixKeyValues = true;
                    if (swapBack == null)
                    {
                        swapBack = new List<KeyValuePair<T, T2>>();
                        toChange = new List<T>();
                    }
                    // Keys are not changed inside the loop. Each old key is recorded with its
                    // value and replaced after the drawing pass. A rename onto an existing key
                    // is undone below.
                    swapBack.Add(new KeyValuePair<T, T2>(key, dic[keys[loop]]));
                    toChange.Add(keys[loop]);
                }
                compressAsKey = false;
                x += 150;

                int maxY = y;
                // The value is drawn from the same starting row as the key. y then continues below
                // whichever of the two was taller.
                y = yReset;

                compressAsValue = true;
                withoutName = true;
                // The value is stored under the old key, before any key change is applied, so the
                // value moved in swapBack reflects this pass's edit.
                dic[keys[loop]] = (T2)showType2.Invoke(dic[keys[loop]]);
                compressAsValue = false;


                y = Mathf.Max(maxY, y);
            }
            // Old keys are removed first, then new keys are added until one is already present.
            if (fixKeyValues)
            {
                loop = -1;
                cou = swapBack.Count;
                while (++loop < cou)
                {
                    dic.Remove(toChange[loop]);
                }
                loop = -1;
                while (++loop < cou && !dic.ContainsKey(swapBack[loop].Key))
                {
                    KeyValuePair<T, T2> keyVal = swapBack[loop];
                    dic.Add(keyVal.Key, keyVal.Value);
                }
                // A key renamed onto one already there takes every renamed entry back to its old
                // key, so none is lost.
                if (loop < cou)
                {
                    // Example: keys a, b, c with b renamed to a. toChange holds b and c, and
                    // swapBack holds (a, vb) and (c, vc). Adding stops at index 0 because a
                    // exists, so nothing added is removed, and b and c return with their values.
                    // This loop leaves loop at -1, so the next loop starts at 0.
                    while (loop-- > 0)
                    {
                        dic.Remove(swapBack[loop].Key);
                    }
                    while (++loop < cou)
                    {
                        dic.Add(toChange[loop], swapBack[loop].Value);
                    }
                }
                keys = new List<T>(dic.Keys);
            }
            loop = -1;
            cou = keys.Count;
            
        }
        catch (Exception e)
        {
            // Any error while editing is logged, and drawing continues with the rest of the
            // inspector.
            Debug.LogError(e);
        }
        x -= indent;
        // The dictionary box spans from the "+" row to one row below the last entry.
        GUIDrawRectOnNext(new Vector2(x, yThis), new Vector2(x + 270, y + lineHeight), new Color(0, 0, 0, 0.2f));
        y += lineHeight / 4;

        return dic;
    }
    #endregion
    #region List
    /// <summary>
    /// Draws one labelled row per element, with "+" to append default(T) and "-" to remove. Either
    /// change builds a new List&lt;T&gt; or array, and the caller writes it back into the field,
    /// which is how a fixed-size array grows or shrinks.
    /// </summary>
    object ShowList<T, T2>(object list, Func<object, object> showType1)
    {
        IList<T> myList = (IList<T>)list;
        if (myList == null)
        {
            // An array has no parameterless constructor: an empty one is made.
            myList = typeof(T2).IsArray ? new T[0] : (IList<T>)Activator.CreateInstance(typeof(T2));
        }
        int loop = -1;
        int cou = myList.Count;
        string controlName = y.ToString() + x.ToString();
        GUI.SetNextControlName(controlName);
        if (GUI.Button(new Rect(x + 230, y, 20, 20), "+"))
        {
            List<T> asList = new List<T>(myList);
            asList.Add(default(T));
            if (myList.GetType().IsArray)
            {
                // Preserves the field's kind: an array field gets a new, longer array.
                myList = asList.ToArray();
            }
            else
            {
                myList = asList;
            }
        }


        float yThis = y;
        x += indent;
        cou = myList.Count;
        while (++loop < cou)
        {
            y += lineHeight + 4;
            if (GUI.Button(new Rect(x - indent - 1, y + 3, 14, 14), "-"))
            {
                List<T> asList = new List<T>(myList);
                asList.RemoveAt(loop);
                if (myList.GetType().IsArray)
                {
                    myList = asList.ToArray();
                }
                else
                {
                    myList = asList;
                }
                // Revisits the same index, which now holds the next element, and shrinks the
                // bound. With 3 items, removing index 1 draws the former index 2 as itm1.
                loop--;
                cou--;
                continue;
            }
            GUI.Label(new Rect(x, y, 200, 20), "itm" + loop);
            IList items = (IList)myList;
            // Goes through non-generic IList, which both arrays and List<T> support, to store the
            // element's returned value.
            items[loop] = (T)showType1.Invoke(items[loop]);
        }
        x -= indent;
        GUIDrawRectOnNext(new Vector2(x, yThis), new Vector2(x + 270, y + lineHeight), new Color(0, 0, 0, 0.2f));
        y += lineHeight / 4;

        return myList;
    }
    #endregion
    #region ICollection
    /// <summary>
    /// Draws collections without indexing, such as sets. "+" adds CreateInstanceOf directly.
    /// Removals and edits are collected during the foreach and applied after it, since a collection
    /// cannot be changed while it is being enumerated.
    /// </summary>
    object ShowCollection<T, T2>(object list, Func<object, object> showType1)
    {
        ICollection<T> myList = (ICollection<T>)list;
        if (myList == null)
        {
            myList = (ICollection<T>)Activator.CreateInstance(typeof(T2));
        }
        int loop = -1;
        int cou = myList.Count;
        if (GUI.Button(new Rect(x + 230, y, 20, 20), "+"))
        {
            myList.Add(CreateInstanceOf<T>(myList.Count));
        }
        float yThis = y;
        x += indent;
        bool fixKeyValue = false;
        List<T> newKeyValues = null;
        List<T> oldKeyValues = null;
        loop = 0;

        foreach (T val in myList)
        {
            
            y += lineHeight + 4;
            if (GUI.Button(new Rect(x - indent - 1, y + 3, 14, 14), "-"))
            {
                if (oldKeyValues == null)
                {
                    oldKeyValues = new List<T>();
                }
                // Marked items are skipped for drawing and removed after the loop.
                oldKeyValues.Add(val);
                continue;
            }
            GUI.Label(new Rect(x, y, 200, 20), "itm" + (loop++));
            T fin = (T)showType1.Invoke(val);

            // As in ShowDictionary, once one element changes, every later element is also
            // recorded. Each recorded element is removed and its drawn value added.
            if (!EqualityComparer<T>.Default.Equals(fin, val) | fixKeyValue)
            {
                fixKeyValue = true;
                if (newKeyValues == null)
                {
                    newKeyValues = new List<T>();
                    oldKeyValues = new List<T>();
                }
                oldKeyValues.Add(val);
                newKeyValues.Add(fin);
            }
        }
        if (newKeyValues != null)
        {
            loop = -1;
            while (++loop < newKeyValues.Count)
            {
                // Edits are applied pairwise: remove the old element, add the new value.
                myList.Remove(oldKeyValues[loop]);
                myList.Add(newKeyValues[loop]);
            }
        }
        else if (oldKeyValues != null)
        {
            loop = -1;
            while (++loop < oldKeyValues.Count)
            {
                myList.Remove(oldKeyValues[loop]);
            }
        }

        x -= indent;
        GUIDrawRectOnNext(new Vector2(x, yThis), new Vector2(x + 270, y + lineHeight), new Color(0, 0, 0, 0.2f));
        y += lineHeight / 4;

        return myList;
    }
    #endregion
    #region Generic
    /// <summary>
    /// Draws a class or struct by recursing into its public instance fields, and offers "create"
    /// while it is null. Returning orig carries edits back, including edits made to a boxed struct.
    /// </summary>
    object ShowGeneric<T>(object orig)
    {
        if (compressAsKey)
        {
            // Undoes ShowDictionary's 150 px left shift for keys. It is reapplied at the end.
            x += 150;
        }
        if (orig == null && GUI.Button(new Rect(x + 200, y, 50, 20), "create"))
        {
            orig = Activator.CreateInstance(typeof(T));
        }
        if (orig == null)
        {
            return null;
        }
        FieldInfo[] fis = orig.GetType().GetFields();
        int yThis = y;
        // Normally the field list starts one row below the label. As a dictionary key or value it
        // starts on the same row, and the one-shot flag is cleared.
        if (!withoutName)
        {
            y += lineHeight;
        }
        else
        {
            withoutName = false;
        }
        int loop = -1;
        int cou = fis.Length;
        x += indent;
        while (++loop < cou)
        {
            if (!fis[loop].IsPublic || fis[loop].IsStatic)
            {
                continue;
            }
            Func<object, object> myFunction = GetHowToShowVariableFromType(fis[loop].FieldType);
            if (myFunction == null)
            {
                continue;
            }
            FieldInfoWrapper(orig, fis[loop], myFunction);
        }
        x -= indent;

        int wid = 0;
        int shiftLeft = 0;
        if (compressAsKey)
        {
            // Key boxes get an extra 3000 px width. GUIDrawRectOnNext keeps them out of maxX, and
            // GUIDrawRect narrows them to 135.
            wid = 3000;
        }
        else if (compressAsValue)
        {
            shiftLeft = 140;
        }
        GUIDrawRectOnNext(new Vector2(x+ shiftLeft, yThis), new Vector2(x + 270+wid, y), new Color(0, 0, 0, 0.2f));
        // FieldInfoWrapper adds a full line after this returns. Removing lineHeight - 6 (16 px)
        // leaves a net gap of 6 px below the object.
        y -= lineHeight - 6;
        if (compressAsKey)
        {
            x -= 150;
        }
        return orig;
    }
    #endregion
    #endregion
    /// <summary>
    /// Makes a new element for "+" buttons. Strings get the text " string" plus p when p is
    /// non-zero, e.g. p 3 gives " string3". Other types use their parameterless constructor, or
    /// default(T) if creation throws.
    /// </summary>
    T CreateInstanceOf<T>(int p)
    {
        if (typeof(T) == typeof(string))
        {
            return (T)Activator.CreateInstance(typeof(T), (" string" + (p == 0 ? "" : p.ToString())).ToCharArray());
        }
        try
        {
            return (T)Activator.CreateInstance(typeof(T));
        }
        catch
        {
            return default(T);
        }
    }
    #endregion

    #region Per Field
    /// <summary>
    /// Draws one field: reads its value, draws the name label, lets the drawer render it, then
    /// writes the returned value back. The write happens even when nothing was edited.
    /// </summary>
    void FieldInfoWrapper(object obj, FieldInfo inf, Func<object, object> act)
    {
        if (inf != null)
        {
            object oldVal = inf.GetValue(obj);
            if (act.Method.Name.Contains("m__"))
            {
                // Adds a quarter line (5 px) above fields whose drawer's method name contains
                // "m__".
                y += lineHeight/4;
            }
            // As a dictionary value, labels sit 125 px right. As a key, labels sit 20 px left and
            // the value is drawn 145 px left. Every shift is undone after its use.
            if (compressAsValue)
            {
                x += 125;
            }
            if (compressAsKey)
            {
                x -= 20;
            }
            GUI.Label(new Rect(x, y, 200, 20), inf.Name);
            if (compressAsKey)
            {
                x += 20;
            }
            if (compressAsValue)
            {
                x -= 125;
            }
            if (compressAsKey)
            {
                x -= 145;
            }
            inf.SetValue(obj, act.Invoke(oldVal));
            if (compressAsKey)
            {
                x += 145;
            }
            y += lineHeight;
        }
    }
    #endregion

    #region Search
    /// <summary>
    /// True for a single pass after the search text changes. SearchOkay then tests names and
    /// records matches.
    /// </summary>
    bool renewSearch;
    #endregion

    #region Focus Control
    /// <summary>
    /// Only focusedControl is read in this code. It holds the focused control's name at the start
    /// of the pass.
    /// </summary>
    private string focusedControl;
    private string focusOnMeText;
    private int focusTimer = 0;
    private Vector2 focusVector;

    /// <summary>
    /// Draws a text field whose edits are held back while it is focused. The caller receives the
    /// typed text only when Return is the current event's key, or in the pass after focus leaves
    /// the field. Otherwise it receives the unedited value.
    /// </summary>
    string CacheFocus(Func<string, string> textField, string value)
    {
        // Names come from the cursor position, e.g. y 84 and x 230 give "84230". A field keeps its
        // name only while its position stays the same.
        string controlName = y.ToString() + x.ToString();
        bool isFocused = focusedControl == controlName;

        string ret = value;
        if (isFocused && !isNewFocus)
        {
            // While the field stays focused, it shows the text typed so far instead of the stored
            // value. realCached keeps that text for the pass after focus leaves.
            realCached = value = cachedString;
        }
        GUI.SetNextControlName(controlName);
        string fin = textField(value);
        if (isFocused)
        {
            if (userHasHitReturn)
            {
                ret = fin;
            }
            cachedString = fin;
            // Unless Return was pressed, the caller still gets the original value, so the field is
            // not written with partial input.
            fin = ret;
        }
        else if (lastFocus == controlName)
        {
            // The field was focused in the previous pass but not now, so its last typed text is
            // returned and committed.
            fin = realCached;
        }
        return fin;
    }
    /// <summary>
    /// Layout flags set by ShowDictionary around a key or value draw, and read by ShowGeneric and
    /// FieldInfoWrapper.
    /// </summary>
    bool compressAsKey;
    bool compressAsValue;
    bool withoutName;
    #endregion

    #region Initialize On GUI
    /// <summary>
    /// Runs for every GUI event. Styles are built on first use, because GUIStyle and texture
    /// creation belong inside the GUI callback.
    /// </summary>
    void OnGUI()
    {
        if (!activated)
        {
            return;
        }
        if (title == null)
        {
            title = new GUIStyle();
            title.fontStyle = FontStyle.Bold;
            title.fontSize = 16;
            title.normal.textColor = Color.white;
            _staticRectStyle = new GUIStyle();
            _staticRectTexture = new Texture2D(1, 1);
            // The single box texture is black at 20% alpha. Every box drawn with _staticRectStyle
            // uses it.
            _staticRectTexture.SetPixel(0, 0, new Color(0, 0, 0, 0.2f));
            _staticRectTexture.Apply();
            _staticRectStyle.normal.background = _staticRectTexture;
        }
        ShowSaveObjectUI();
        GetAllProps();
    }
    #endregion

    #region Turn Inspector On/Off
    /// <summary>
    /// Acts only on a change. Switching on also calls SaveObject.BeginDebugMode.
    /// </summary>
    public void SetIngameInspectorEnabled(bool activated)
    {
        if (this.activated == activated)
            return;

        this.activated = activated;

        if (activated)
        {
            SaveObject.BeginDebugMode();
        }
    }
    #endregion

    #region GUIDrawRect
    static Texture2D _staticRectTexture;
    static GUIStyle _staticRectStyle;
    public static void GUIDrawRectNow(Vector2 begin, Vector2 end, Color color)
    {
        // Add some margin based on the boxes height.
        if (begin.y != end.y)
        {
            begin -= new Vector2(5, 3);
            end += new Vector2(10, 3);
        }
        // Setting center on an empty Rect and then its size puts the top-left corner at begin,
        // with size end minus begin.
        GUI.Box(new Rect()
        {
            center = begin,
            size = end - begin
        }, GUIContent.none, _staticRectStyle);
    }
    public static void GUIDrawRectOnNext(Vector2 begin, Vector2 end, Color color)
    {
        // Add some margin based on the boxes height.
        if (begin.y != end.y)
        {
            begin -= new Vector2(5, 3);
            end += new Vector2(10, 3);
        }
        nextBoxes.Add(new Rect() { center = begin, size = end - begin } );
        // Key boxes reach past 3000 and must not stretch the shared right edge.
        if(end.x < 3000)
        {
            maxX = Mathf.Max(end.x, maxX);
        }
        nextColors.Add(color);

    }
    /// <summary>
    /// Draws a queued box from the previous pass, skipping out-of-range indices and zero-height
    /// boxes. Its width is recomputed from maxX.
    /// </summary>
    public static void GUIDrawRect(int index)
    {
        if (nextBoxes.Count <= index)
        {
            return;
        }
        Rect box = nextBoxes[index];
        if (box.height == 0)
        {
            return;
        }
        float over = maxX - box.max.x;
        // Only key boxes exceed 1000 px, and they are cut to a 135 px strip.
        if (box.width > 1000)
        {
            box.size = new Vector2(135, box.size.y);
        }
        else
        {
            // Example: maxX 500, box min.x 210, max.x 480. over is 20, so width = 500 - 210 + 6 -
            // 5 = 291.
            box.size = new Vector2(maxX - box.min.x + over * 0.3f - 5, box.size.y);
        }
        GUI.Box(box, GUIContent.none, _staticRectStyle);
    }
    #endregion
}
