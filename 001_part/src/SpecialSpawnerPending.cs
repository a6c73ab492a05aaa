// Holds the place of SpecialSpawner (SpecialSpawner.cs) until that file builds: it needs the run
// (MainChar, NormalSpawner, CharacterStats), and BasicLevel, which the start needs through
// SessionStats, only declares an array of it. Delete this file when SpecialSpawner.cs leaves the
// Remove list; the compiler reports the two as one class named twice.
public class SpecialSpawner
{
}
