/*
 * Moves a chasing monster after a target, by default the hero found at start, with a speed that
 * rises with distance travelled. It triggers its attack animation and sound when the player layer
 * overlaps its check point. On game over it stops moving and signals its animator to stop each
 * physics step.
 */
using UnityEngine;

public class MonsterControls : MonoBehaviour
{
    public Transform PlayerCheck;

    public AudioSource AttackSound;

    public float MaxSpeed = 8;

    public float MaxSpeedIncrease = 2;
    
    public Transform Target;

    private LayerMask playerFilter;

    private Animator animator;

    private Rigidbody2D rigidbodyComponent;

    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
        rigidbodyComponent = GetComponent<Rigidbody2D>();

        playerFilter = LayerMask.GetMask("Player");

        if (Target == null)
        {
            Target = FindObjectOfType<HeroControls>().transform;
        }
    }

    private void FixedUpdate()
    {
        if (GameStateController.Instance.CurrentState == GameStateController.GameState.GameOver)
        {
            animator.SetTrigger("stop");
            return;
        }
        
        Move();

        if (Physics2D.OverlapCircle(PlayerCheck.position, 0.1f, playerFilter) != null)
        {
            animator.SetTrigger("attack");
            // The attack trigger is set on every step of contact, but the sound restarts only
            // after the previous one ends.
            if (!AttackSound.isPlaying)
            {
                AttackSound.Play();                
            }
        }
    }

    private void Move()
    {
        // Speed grows with distance up to 650: with 8 base and 2 increase, it is 9 at 325 and 10
        // from 650 on.
        float currentMaxSpeed = MaxSpeed + MaxSpeedIncrease * Mathf.Clamp01(GameData.Instance.Distance / 650f);
        
        var speedVector = new Vector2(currentMaxSpeed, rigidbodyComponent.velocity.y);
        if (Target.position.x < transform.position.x)
        {
            // With the target behind, it moves back at half speed, for example -4.5 when the
            // current speed is 9.
            speedVector.x *= -0.5f;
        }

        Vector2 changeVector = (speedVector - rigidbodyComponent.velocity) * Time.fixedDeltaTime * 5;
        rigidbodyComponent.AddForce(changeVector, ForceMode2D.Impulse);

        var scale = transform.localScale;
        // Sign of vx + 3 keeps it facing right unless it moves left faster than 3 units per
        // second.
        scale.x = Mathf.Sign(rigidbodyComponent.velocity.x + 3);
        transform.localScale = scale;
    }
}
