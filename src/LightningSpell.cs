/*
 * Walks the spawner's enemies in order, skipping null entries, and creates the Lightning prefab
 * aimed at the first one whose position falls inside the camera's view; false means none was on
 * screen and nothing was struck.
 */
using UnityEngine;

/// <summary>
/// One-shot: strikes the first spawned enemy that is on screen.
/// </summary>
public class LightningSpell : SpellBehaviour
{
    public override bool TurnOn()
    {
        foreach (var enemy in Spawner.SpawnedEnemies)
        {
            if (enemy == null)
            {
                continue;
            }

            var viewportPosition = Camera.main.WorldToViewportPoint(enemy.transform.position);
            // Viewport coordinates run from 0 to 1 on each axis, so x 1.2 is off the right edge.
            if (viewportPosition.x >= 0 && viewportPosition.x <= 1 && viewportPosition.y >= 0 && viewportPosition.y <= 1)
            {
                var lightning = Instantiate(Resources.Load<LightingController>("Lightning"));
                lightning.DestroyByLighting = enemy;
                return true;
            }
        }

        return false;
    }

    public override void TurnOff()
    {
    }
}
