/// <summary>
/// The four kinds of killer the game tells apart.
/// </summary>
public enum KillerType
{
    Spikes,
    PlayerJumpingOnTop,
    Hammer,
    Saw
}
