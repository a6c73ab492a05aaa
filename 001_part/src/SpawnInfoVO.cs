/// <summary>
/// Holds one spawn setup: its package, spawn-rate range, shares of air gummies and cops, and
/// air-height shares, all filled by the constructor; speedInScreen and percentSpeed stay zero
/// unless set afterwards.
/// </summary>
public class SpawnInfoVO
{
    public int spawnPackage;
    public float speedInScreen;
    public float percentAirGummies;
    public float percentCops;
    public float minSpawnRate;
    public float maxSpawnRate;
    public float percentSpeed;
    /// <summary>
    /// Kept as given, so this object and the caller share the same array.
    /// </summary>
    public float[] percentAirHeights;
    public float percentCopsEnd;

    public SpawnInfoVO(int spawnPackage, float minSpawnRate, float maxSpawnRate, float percentAirGummies, float percentCops, float percentCopsEnd, float[] percentAirHeights)
    {
        this.percentCopsEnd = percentCopsEnd;
        this.spawnPackage = spawnPackage;
        this.minSpawnRate = minSpawnRate;
        this.maxSpawnRate = maxSpawnRate;
        this.percentAirGummies = percentAirGummies;
        this.percentCops = percentCops;
        this.percentAirHeights = percentAirHeights;
    }
}
