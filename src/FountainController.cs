/*
 * Pushes rigidbodies upward while they are inside this trigger, and pushes harder the nearer they
 * are to its position.
 */
using System.Collections.Generic;
using UnityEngine;

public class FountainController : MonoBehaviour
{
    public float Radius = 3;
    public float Force = 500;

    /// <summary>
    /// Filled on trigger enter and emptied on exit. As a HashSet it keeps each body once, even if
    /// several of its colliders enter.
    /// </summary>
    private readonly HashSet<Rigidbody2D> affectedBodies = new HashSet<Rigidbody2D>();

    private void OnTriggerEnter2D(Collider2D other)
    {
        affectedBodies.Add(other.attachedRigidbody);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        affectedBodies.Remove(other.attachedRigidbody);
    }

    private void FixedUpdate()
    {
        foreach (Rigidbody2D rb in affectedBodies)
        {
            // A destroyed body can stay in the set until it exits, so it is skipped here.
            if (rb == null)
            {
                continue;
            }

            float distance = (transform.position - rb.transform.position).magnitude;
            if (distance >= Radius)
            {
                continue;
            }
            // Force falls off quadratically. At distance 1.5 with Radius 3 the multiplier is (1 -
            // 0.5)^2 = 0.25, giving 0.25 * 500 = 125 upward.
            float forceMultiplierFromDistance = 1f - (distance / Radius);
            float forceMultiplier = forceMultiplierFromDistance * forceMultiplierFromDistance;

            rb.AddForce(Vector2.up * forceMultiplier * Force);
        }
    }
}
