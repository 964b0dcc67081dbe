using UnityEngine;

[System.Serializable]
public class Spell
{
    public SpellType SpellType;
    /// <summary>
    /// Localization key.
    /// </summary>
    public string Description;
    public Sprite Icon;
    public SpellBehaviour Behaviour;
    public int Price;
    public int MinimumLevel;
    public float Cooldown;
    /// <summary>
    /// Continuous spells work while the button is held; the others fire once per tap.
    /// </summary>
    public bool Continious;
}
