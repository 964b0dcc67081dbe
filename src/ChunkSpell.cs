/// <summary>
/// One-shot: places the first available chunk; refused unless choices are on screen.
/// </summary>
public class ChunkSpell : SpellBehaviour
{
    public override bool TurnOn()
    {
        return Manager.PlaceChunkFromSpell(Manager.AvailibleChunks[0]);
    }

    public override void TurnOff()
    {
    }
}
