/*
 * Registers text converters with SaveObject so that string sets, Unity vectors and four obscured
 * number and boolean types can be saved and loaded as strings. Start runs Setup before the first
 * scene loads, so the converters are in place before any scene code saves or loads. Each type gets
 * a serialize method that builds a string and a deserialize method that parses that same layout
 * back, so the two methods of a pair must change together.
 */
using System.Collections.Generic;

using UnityEngine;

using System;
using System.Collections.Concurrent;

public static class SaveObjectCustomSerializations
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Start()
    {
        Setup();
    }

    public static void Setup()
    {
        SaveObject.SetSerializeDeserialize<HashSet<string>>(HashSetStringSerialize, HashSetStringDeserialize);
        SaveObject.SetSerializeDeserialize<Vector2>(Vector2Serialize, Vector2Deserialize);
        SaveObject.SetSerializeDeserialize<Vector3>(Vector3Serialize, Vector3Deserialize);
        SaveObject.SetSerializeDeserialize<Vector4>(Vector4Serialize, Vector4Deserialize);

        SaveObject.SetSerializeDeserialize<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>(ObscuredIntSerialize, ObscuredIntDeserialize);
        SaveObject.SetSerializeDeserialize<CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat>(ObscuredFloatSerialize, ObscuredFloatDeserialize);
        SaveObject.SetSerializeDeserialize<CodeStage.AntiCheat.ObscuredTypes.ObscuredBool>(ObscuredBoolSerialize, ObscuredBoolDeserialize);
        SaveObject.SetSerializeDeserialize<CodeStage.AntiCheat.ObscuredTypes.ObscuredLong>(ObscuredLongSerialize, ObscuredLongDeserialize);
    }

    static CodeStage.AntiCheat.ObscuredTypes.ObscuredLong ObscuredLongDeserialize(string arg)
    {
        // The parsed long converts implicitly to the obscured type, and the obscured types below
        // work the same way; text that is not a whole number makes long.Parse throw.
        return long.Parse(arg);
    }

    static string ObscuredLongSerialize(CodeStage.AntiCheat.ObscuredTypes.ObscuredLong arg)
    {
        return arg.ToString();
    }

    static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool ObscuredBoolDeserialize(string arg)
    {
        // Only the exact lowercase text "true" gives true, so the "f" written for false, and any
        // other text, reads back as false.
        return (arg == "true");
    }

    static string ObscuredBoolSerialize(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool arg)
    {
        return arg == true ? "true" : "f";
    }

    static CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat ObscuredFloatDeserialize(string arg)
    {
        return float.Parse(arg);
    }

    static string ObscuredFloatSerialize(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat arg)
    {
        return arg.ToString();
    }

    static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ObscuredIntDeserialize(string arg)
    {
        return int.Parse(arg);
    }

    static string ObscuredIntSerialize(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt arg)
    {
        return arg.ToString();
    }

    private const char splitO = 'þ';
    public static HashSet<string> HashSetStringDeserialize(string input)
    {
        // Splitting an empty string yields one empty element, which would come back as a set
        // holding "", so this check makes an empty set load as empty.
        if (input.Length <= 0)
        {
            return new HashSet<string>();
        }
        return new HashSet<string>(input.Split(splitO));
    }

    public static string HashSetStringSerialize(HashSet<string> input)
    {
        string joined = "";
        foreach (string element in input)
        {
            joined += element + splitO;
        }

        // Each element is followed by the separator, so the last character is trimmed: {"a","b"}
        // builds "aþbþ" and returns "aþb", in the set's enumeration order.
        return joined == "" ? joined : joined.Substring(0, joined.Length - 1);
    }

    public static Vector2 Vector2Deserialize(string input)
    {
        // Serialize joins the components with '|' in x, y, z, w order, so (1.5, 2) becomes
        // "1.5|2"; input with fewer parts than the vector needs makes the index throw.
        string[] spl = input.Split('|');
        return new Vector2(float.Parse(spl[0]), float.Parse(spl[1]));
    }

    public static string Vector2Serialize(Vector2 input)
    {
        return input.x + "|" + input.y;
    }

    public static Vector3 Vector3Deserialize(string input)
    {
        string[] spl = input.Split('|');
        return new Vector3(float.Parse(spl[0]), float.Parse(spl[1]), float.Parse(spl[2]));
    }

    public static string Vector3Serialize(Vector3 input)
    {
        return input.x + "|" + input.y + "|" + input.z;
    }

    public static Vector4 Vector4Deserialize(string input)
    {
        string[] spl = input.Split('|');
        return new Vector4(float.Parse(spl[0]), float.Parse(spl[1]), float.Parse(spl[2]), float.Parse(spl[3]));
    }

    public static string Vector4Serialize(Vector4 input)
    {
        return input.x + "|" + input.y + "|" + input.z + "|" + input.w;
    }

}
