/// <summary>
/// One-shot: a jump that may be taken in the air.
/// </summary>
public class DoubleJumpSpell : SpellBehaviour
{
    public override bool TurnOn()
    {
        return Hero.Jump(true);
    }

    public override void TurnOff()
    {
    }
}
