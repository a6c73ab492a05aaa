/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class ShowIfPoptart : MonoBehaviour
{
    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}
