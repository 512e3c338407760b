/*
 * Serializable spawn data in which a set holds waves and each wave lists its enemy spawns.
 */
using System.Collections.Generic;

[System.Serializable]
public class DungeonSpawnWave
{
    public List<DungeonEnemySpawn> Spawns;
    public DungeonSpawnWave()
    {
    }
}

[System.Serializable]
public class DungeonSpawnSet
{
    public List<DungeonSpawnWave> Waves;
    public DungeonSpawnSet()
    {
    }
}
