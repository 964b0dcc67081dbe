/*
 * Each physics step aims the ghost's velocity straight at Target at MaxSpeed and mirrors the
 * sprite to face that way, and on game over it stops instead. An unset Target becomes the first
 * HeroControls found at Start.
 */
using UnityEngine;

/// <summary>
/// Flies straight at the target on a kinematic body, so obstacles do not stop it.
/// </summary>
public class GhostControls : MonoBehaviour
{
    public float MaxSpeed = 10f;

    public Transform Target;

    private Rigidbody2D rigidbodyComponent;

    private void Start()
    {
        rigidbodyComponent = GetComponent<Rigidbody2D>();

        if (Target == null)
        {
            Target = FindObjectOfType<HeroControls>().transform;
        }
    }

    private void FixedUpdate()
    {
        if (GameStateController.Instance.CurrentState == GameStateController.GameState.GameOver)
        {
            rigidbodyComponent.velocity = Vector2.zero;
            return;
        }

        var toTarget = Target.position - transform.position;
        // Normalizing a zero vector gives zero, so a ghost exactly on its target stands still.
        rigidbodyComponent.velocity = toTarget.normalized * MaxSpeed;

        var scale = transform.localScale;
        // Mathf.Sign of 0 is 1, so a ghost straight above or below its target faces right.
        scale.x = Mathf.Sign(toTarget.x);
        transform.localScale = scale;
    }
}
