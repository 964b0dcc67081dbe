/*
 * On each press of the primary mouse button, pushes the rigidbody with an upward impulse of 0.8 to
 * 1.2 plus a sideways part between -0.4 and 0.4.
 */
using UnityEngine;

public class JumpOnTap : MonoBehaviour
{
    private Rigidbody2D rigidbodyComponent;

    private void Start()
    {
        rigidbodyComponent = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var force = Vector2.up * Random.Range(0.8f, 1.2f) + Vector2.right * Random.Range(-0.4f, 0.4f);
            rigidbodyComponent.AddForce(force, ForceMode2D.Impulse);
        }
    }
}
