/// <summary>
/// A mission as the save keeps it.
/// </summary>
[System.Serializable]
public class Mission2Data
{
	public string id;
}
