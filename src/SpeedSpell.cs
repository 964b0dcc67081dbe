/// <summary>
/// Continuous: the hero runs faster while the button is held.
/// </summary>
public class SpeedSpell : SpellBehaviour
{
    public float Multiplier = 1.8f;

    public override bool TurnOn()
    {
        Hero.SpeedMultiplier = Multiplier;
        return true;
    }

    public override void TurnOff()
    {
        Hero.SpeedMultiplier = 1f;
    }
}
