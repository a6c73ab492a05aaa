/*
 * Declares an empty marker attribute usable on classes, fields, properties and events.
 */
using System;
using UnityEngine;

[AttributeUsage (AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property |
                                      AttributeTargets.Event)]
public class DoNotSerialize : System.Attribute
{
	
}
