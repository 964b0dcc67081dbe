/*
 * TurnOn and TurnOff only set a flag; while it is set, every frame pulls each collider on the
 * Coins layer within Radius of the hero toward him.
 */
using UnityEngine;

/// <summary>
/// Perk: while on, coins within Radius of the hero fly to him.
/// </summary>
public class MagnetSpell : SpellBehaviour
{
    public float Radius = 6f;
    public float Speed = 20f;

    private bool turnedOn;
    private LayerMask coinsFilter;

    private void Start()
    {
        coinsFilter = LayerMask.GetMask("Coins");
    }

    public override bool TurnOn()
    {
        turnedOn = true;
        return true;
    }

    public override void TurnOff()
    {
        turnedOn = false;
    }

    private void Update()
    {
        if (!turnedOn)
        {
            return;
        }

        var heroPosition = Hero.transform.position;
        foreach (var coin in Physics2D.OverlapCircleAll(heroPosition, Radius, coinsFilter))
        {
            // MoveTowards never overshoots; at Speed 20 and a 1/60 s frame a coin moves at most
            // about 0.33 units.
            coin.transform.position = Vector3.MoveTowards(coin.transform.position, heroPosition, Speed * Time.deltaTime);
        }
    }
}
