using UnityEngine;

/// <summary>
/// Uses the shared ring opponent behaviour unchanged; the photo power-up aims at its "36_86" part.
/// </summary>
public class HimOpponent : BasicRingOpponent {

}
