/// <summary>
/// Perk: Enemy.Die pays for kills while this perk is selected, so there is nothing to run.
/// </summary>
public class EnemyMoneySpell : SpellBehaviour
{
    public override bool TurnOn()
    {
        return true;
    }

    public override void TurnOff()
    {
    }
}
