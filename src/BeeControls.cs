/*
 * Moves the object Speed units per second along x on each physics step, leftward when its x scale
 * is negative.
 */
using UnityEngine;

public class BeeControls : MonoBehaviour
{
    public float Speed = 8f;

    void FixedUpdate()
    {
        if (transform.localScale.x < 0)
        {
            transform.Translate(-Speed * Time.fixedDeltaTime, 0, 0);
        }
        else
        {
            transform.Translate(Speed * Time.fixedDeltaTime, 0, 0);
        }
    }
}
