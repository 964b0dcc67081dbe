using UnityEngine;

/// <summary>
/// What a spell does; the HUD that owns it hands over the scene references after creating it.
/// </summary>
public abstract class SpellBehaviour : MonoBehaviour
{
    public HeroControls Hero;
    public GameManager Manager;
    public EnemySpawner Spawner;

    /// <summary>
    /// True when the spell took effect.
    /// </summary>
    public abstract bool TurnOn();

    public abstract void TurnOff();
}
