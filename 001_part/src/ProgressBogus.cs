using UnityEngine;

// JUST PUT "public bool name;" INSIDE THIS SCRIPT
public class ProgressBogus : MonoBehaviour
{

}
