using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A burst of the engine's particle systems. The run's collision planes are listed here for every
/// particle, the engine's and the game's own, to bounce off.
/// </summary>
public class UnityParticleExplosion : UnityParticleController
{
    /// <summary>
    /// Each plane is a transform whose up is the surface's normal; a pooled one is parked left of
    /// x -1000. A run begins with its ground alone in the list; a rift's end clears it.
    /// </summary>
    public static List<Transform> allColliders = new List<Transform>();
}
