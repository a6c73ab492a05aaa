using UnityEngine;

/// <summary>
/// Marks an object whose reactions are models for a class of items: they wait to be given their
/// item instead of acting on their own object.
/// </summary>
public class UIClassModel : MonoBehaviour
{
}
