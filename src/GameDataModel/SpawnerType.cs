/*
 * Spawner kinds numbered from 1, so a default value of 0 matches neither member.
 */
namespace GameDataModel
{
    public enum SpawnerType{zone = 1,standart = 2}
}
