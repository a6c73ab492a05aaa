using UnityEngine;

/// <summary>
/// Holds the current run's level, opponent and character instead of persistent progress.
/// </summary>
public class SessionStats : MonoBehaviour {

    /// <summary>
    /// These default names are what a run uses when nothing else has set them.
    /// </summary>
    public string currentLevel = "Gameplay";
    public string currentOpponent = "RubberBandit";
    public string currentChar = "burritoBison";
    /// <summary>
    /// The ring's opponents by their number in the save (Progress.curOpponent): their prefabs'
    /// names, as this object holds them.
    /// </summary>
    public string[] opponents = new string[0];
    internal BasicLevel currentLevelStats;
    //use this flag to set new SessionStat on gameplay
    public bool overrideWithMe = false;

	
}
