/// <summary>
/// Achievements the game can report; UnlockAchievement and IncrementAchievement send each name as
/// its Play Games id.
/// </summary>
public enum Achievement
{
    Meters250,
    Meters500,
    Meters1000,
    Travel1000Meters,
    Travel5000Meters,
    Travel25000Meters,
    Kill300Monsters,
    Kill150Ghosts,
    Kill30Ninjas,
    UnlockCave,
    UnlockDesert,
    Win
}
