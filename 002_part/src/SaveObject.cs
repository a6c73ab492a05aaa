using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// The save. Its GameObject, made from the "SaveObject" prefab, carries the saved components
/// (Progress, Settings, ...); every public instance field of each, unless marked DoNotSerialize,
/// is turned to text by the pair registered for its type with SetSerializeDeserialize, or else as
/// JSON. The text is kept in PlayerPrefs under the prefix given to Initialize and the save's name.
/// </summary>
public class SaveObject : MonoBehaviour
{
	/// <summary>
	/// Called after each Save, e.g. to push the save to the cloud.
	/// </summary>
	public static Action OnSave;

	public static string saveName { get; private set; } = "";

	/// <summary>
	/// True once a save has been loaded into the current object; only then does Save write.
	/// </summary>
	public static bool isAvailable { get { return instance != null && instance.loaded; } }

	static SaveObject instance;
	static string prefix = "";
	static string version = "";
	static Dictionary<Type, Func<object, string>> serializers = new Dictionary<Type, Func<object, string>>();
	static Dictionary<Type, Func<string, object>> deserializers = new Dictionary<Type, Func<string, object>>();
	static JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
	/// <summary>
	/// Settings and what was bought with money (KongStats) are what the user always has,
	/// regardless of progress: a new game keeps them.
	/// </summary>
	static string[] keptOnNewGame = { "Settings", "KongStats" };

	bool loaded;
	bool debugMode;

	public static SaveObject GetInstance()
	{
		if (instance == null)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("SaveObject"));
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SaveObject>();
		}
		return instance;
	}

	public static T Get<T>() where T : MonoBehaviour
	{
		return GetInstance().GetComponent<T>();
	}

	public static void SetSerializeDeserialize<T>(Func<T, string> serialize, Func<string, T> deserialize)
	{
		serializers[typeof(T)] = value => serialize((T)value);
		deserializers[typeof(T)] = text => deserialize(text);
	}

	/// <summary>
	/// Sets where saves are kept and loads the default save, named "", when there is one. Tells
	/// whether there was none: then the caller loads the save it wants.
	/// </summary>
	public static bool Initialize(string prefix, string version)
	{
		SaveObject.prefix = prefix;
		SaveObject.version = version;
		saveName = "";
		if (!PlayerPrefs.HasKey(prefix))
		{
			return true;
		}
		Load("");
		return false;
	}

	/// <summary>
	/// A name with no save behind it starts a new game under that name.
	/// </summary>
	public static void Load(string name)
	{
		saveName = name;
		if (PlayerPrefs.HasKey(prefix + name))
		{
			LoadFromString(PlayerPrefs.GetString(prefix + name));
		}
		else
		{
			NewGame();
		}
	}

	/// <summary>
	/// Throws on text that doesn't parse, before anything is changed. Components and fields the
	/// text leaves out get the prefab's values.
	/// </summary>
	public static void LoadFromString(string text)
	{
		JsonObject save = JsonNode.Parse(text).AsObject();
		SaveObject so = GetInstance();
		ResetAll();
		foreach (KeyValuePair<string, JsonNode> component in save)
		{
			MonoBehaviour mb = so.Find(component.Key);
			if (mb != null)
			{
				Read(mb, component.Value.AsObject());
			}
		}
		so.loaded = true;
		Refresh();
	}

	public static string GetSaveString()
	{
		JsonObject save = new JsonObject();
		save["version"] = version;
		foreach (MonoBehaviour mb in GetInstance().Saved())
		{
			save[mb.GetType().Name] = Write(mb);
		}
		return save.ToJsonString();
	}

	public static void Save()
	{
		if (!isAvailable || instance.debugMode)
		{
			return;
		}
		PlayerPrefs.SetString(prefix + saveName, GetSaveString());
		if (OnSave != null)
		{
			OnSave();
		}
	}

	/// <summary>
	/// Lets the listeners of "SaveUpdated" re-read the save.
	/// </summary>
	public static void Refresh()
	{
		Caller.instance.Call("SaveUpdated");
	}

	/// <summary>
	/// Gives every saved component the prefab's values, but those kept on a new game, and saves it
	/// under the current name.
	/// </summary>
	public static void NewGame()
	{
		ResetAll(keptOnNewGame);
		GetInstance().loaded = true;
		Save();
		Refresh();
	}

	/// <summary>
	/// Writes the current save under that name, and that prefix when one is given, else this
	/// save's own.
	/// </summary>
	public static void CopyTo(string name, string prefix)
	{
		PlayerPrefs.SetString((prefix == "" ? SaveObject.prefix : prefix) + name, GetSaveString());
	}

	public static void Delete(string name)
	{
		PlayerPrefs.DeleteKey(prefix + name);
	}

	/// <summary>
	/// From now on Save leaves the kept save alone, so values changed while debugging reach it only
	/// through CopyTo.
	/// </summary>
	public static void BeginDebugMode()
	{
		GetInstance().debugMode = true;
	}

	IEnumerable<MonoBehaviour> Saved()
	{
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
		{
			if (!(mb is SaveObject) && !mb.GetType().IsDefined(typeof(DoNotSerialize), true) && SavedFields(mb.GetType()).Count > 0)
			{
				yield return mb;
			}
		}
	}

	/// <summary>
	/// The component of that type's name, added when the object lacks it.
	/// </summary>
	MonoBehaviour Find(string typeName)
	{
		Component found = GetComponent(typeName);
		Type type = Type.GetType(typeName);
		if (found == null && type != null && type.IsSubclassOf(typeof(MonoBehaviour)))
		{
			found = gameObject.AddComponent(type);
		}
		return found as MonoBehaviour;
	}

	static void ResetAll(params string[] keep)
	{
		GameObject prefab = Resources.Load<GameObject>("SaveObject");
		foreach (MonoBehaviour mb in GetInstance().Saved())
		{
			if (Array.IndexOf(keep, mb.GetType().Name) < 0)
			{
				Read(mb, Write((MonoBehaviour)prefab.GetComponent(mb.GetType())));
			}
		}
	}

	static List<FieldInfo> SavedFields(Type type)
	{
		List<FieldInfo> fields = new List<FieldInfo>();
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (!field.IsDefined(typeof(DoNotSerialize), true))
			{
				fields.Add(field);
			}
		}
		return fields;
	}

	static JsonObject Write(MonoBehaviour mb)
	{
		JsonObject fields = new JsonObject();
		foreach (FieldInfo field in SavedFields(mb.GetType()))
		{
			object value = field.GetValue(mb);
			Func<object, string> serialize;
			if (value != null && serializers.TryGetValue(field.FieldType, out serialize))
			{
				fields[field.Name] = serialize(value);
			}
			else
			{
				fields[field.Name] = JsonSerializer.SerializeToNode(value, field.FieldType, json);
			}
		}
		return fields;
	}

	static void Read(MonoBehaviour mb, JsonObject fields)
	{
		foreach (FieldInfo field in SavedFields(mb.GetType()))
		{
			JsonNode node;
			if (!fields.TryGetPropertyValue(field.Name, out node))
			{
				continue;
			}
			Func<string, object> deserialize;
			if (node != null && deserializers.TryGetValue(field.FieldType, out deserialize))
			{
				field.SetValue(mb, deserialize(node.GetValue<string>()));
			}
			else
			{
				field.SetValue(mb, JsonSerializer.Deserialize(node, field.FieldType, json));
			}
		}
	}
}
