/// <summary>
/// Stored in PlayerPrefs as its number; 0 means no spell.
/// </summary>
public enum SpellType
{
    None = 0,
    Magnet,
    EnemyMoney,
    Lightning,
    Chunk,
    DoubleJump,
    Speed
}
