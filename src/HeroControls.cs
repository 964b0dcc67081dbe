/*
 * Drives the runner hero. Each physics step pushes the body toward a target horizontal speed in
 * its facing direction and updates the travelled distance. While playing, the same step also
 * checks ground, crouch and the fall limit. Trigger contacts go three ways: hint volumes join or
 * leave a set that later scales speed, forces jumps and blocks crouching; killer layers end the
 * run unless the invincibility timer is running; coin layers add coins and quest progress. Jump
 * relies on the grounded and air-jump flags that FixedUpdate refreshes, and Die and Revive share
 * the dropped artifact instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroControls : MonoBehaviour
{
    public float MaxSpeed = 8f;

    public float JumpForce = 21f;

    public Transform GroundCheck;

    public Transform CrouchCheck;

    private LayerMask heroHintsFilter;

    private LayerMask obstaclesFilter;

    private LayerMask killersFilter;

    private LayerMask coinsFilter;

    private Animator animator;

    private Rigidbody2D rigidbodyComponent;

    private BoxCollider2D notCrouchCollider;

    public GameObject CoinPlusOnePrefab;

    public AudioSource CoinCollectSound;

    public AudioSource JumpSound;

    public AudioSource DieSound;

    public GameObject ArtifactWithRigidbodyPrefab;

    public GameObject ArtifactInHand;

    private GameObject ArtifactWithRigidbodyInstance;

    [HideInInspector]
    public float SpeedMultiplier = 1.0f;

    /// <summary>
    /// Facing: 1 for right, -1 for left. Move writes it straight into scale.x and multiplies it
    /// into the horizontal speed.
    /// </summary>
    private int direction = 1;

    private bool grounded;

    private bool doubleJumpAvailible;

    private bool crouching;

    /// <summary>
    /// Seconds left in which killer triggers are ignored. It counts down in Update in every game
    /// state.
    /// </summary>
    [HideInInspector]
    public float InvincibleTimer;

    /// <summary>
    /// Hints whose trigger the hero is inside. ProcessHintEnter adds them; they leave on trigger
    /// exit or when their curve turns off.
    /// </summary>
    private readonly HashSet<HeroHint> activeHints = new HashSet<HeroHint>();

    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
        rigidbodyComponent = GetComponent<Rigidbody2D>();
        notCrouchCollider = GetComponent<BoxCollider2D>();

        heroHintsFilter = LayerMask.GetMask("Hero Hints");
        obstaclesFilter = LayerMask.GetMask("Obstacles");
        killersFilter = LayerMask.GetMask("Killers");
        coinsFilter = LayerMask.GetMask("Coins");
    }

    private void FixedUpdate()
    {
        // Move runs in every state. Outside Playing, GetCurrentMovementSpeed returns 0, so the
        // hero brakes toward zero horizontal speed.
        Move();

        if (GameStateController.Instance.CurrentState == GameStateController.GameState.Playing)
        {
            // Falling below this local height kills the hero even while invincible, because the
            // timer is not checked here.
            if (transform.localPosition.y < 1.4f)
            {
                GameStateController.Instance.KillHero();
            }

            grounded = Physics2D.OverlapCircle(GroundCheck.position, 0.1f, obstaclesFilter) != null;
            animator.SetBool("grounded", grounded);
            if (grounded)
            {
                // Landing restores the single air jump.
                doubleJumpAvailible = true;
            }

            // Crouching needs ground under the feet, an obstacle near the crouch check point and
            // no active hint with NoCrouchZone set.
            crouching = grounded &&
                        Physics2D.OverlapCircle(CrouchCheck.position, 0.2f, obstaclesFilter) != null &&
                        !activeHints.Any(h => h.NoCrouchZone);
            animator.SetBool("crouching", crouching);

            notCrouchCollider.enabled = !crouching;
        }
    }

    public void Die()
    {
        notCrouchCollider.enabled = false;
        animator.SetTrigger("dead");
        // Pitch lands between 0.85 and 1.15, so repeated deaths do not sound the same.
        DieSound.pitch = 0.85f + UnityEngine.Random.value * 0.3f;
        DieSound.Play();
        // The carried artifact is dropped as a physics copy and kicked forward and slightly up.
        // Revive destroys this copy.
        ArtifactWithRigidbodyInstance = Instantiate(ArtifactWithRigidbodyPrefab, ArtifactInHand.transform.position, ArtifactInHand.transform.rotation);
        ArtifactWithRigidbodyInstance.GetComponent<Rigidbody2D>().AddForce(new Vector2(1.5f, 0.15f), ForceMode2D.Impulse);
    }

    public void Revive()
    {
        animator.SetTrigger("revived");
        // Gives 3.7 seconds in which killer triggers are ignored.
        InvincibleTimer = 3.7f;
        Destroy(ArtifactWithRigidbodyInstance);
    }

    private void Update()
    {
        if (GameStateController.Instance.CurrentState == GameStateController.GameState.Playing)
        {
            // Forced-jump hints request a ground jump every frame they stay active. The jump fires
            // again only after FixedUpdate sees ground, because Jump clears grounded.
            if (activeHints.Any(h => h.Jump))
            {
                Jump(false);
            }
        }

        if (InvincibleTimer > 0)
        {
            InvincibleTimer -= Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (Utils.Check(heroHintsFilter, other.gameObject.layer))
        {
            var hint = other.GetComponent<HeroHint>();
            ProcessHintEnter(hint);
        }

        if (InvincibleTimer <= 0 && Utils.Check(killersFilter, other.gameObject.layer))
        {
            GameStateController.Instance.KillHero();
        }

        if (Utils.Check(coinsFilter, other.gameObject.layer))
        {
            Instantiate(CoinPlusOnePrefab, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
            // With the doubler each coin counts 2, but the collect-coins quest still gets 1 per
            // coin.
            GameData.Instance.Coins += GameStateController.Instance.CoinDoublerActive ? 2 : 1;
            CoinCollectSound.PlayOneShot(CoinCollectSound.clip);

            QuestManager.Instance.IncreaseProgress(QuestType.CollectCoins, 1);
            if (GameData.Instance.PassiveSpell != null && GameData.Instance.PassiveSpell.SpellType == SpellType.Magnet)
            {
                QuestManager.Instance.IncreaseProgress(QuestType.MagnetCoins, 1);
            }
            if (GameStateController.Instance.CoinDoublerActive)
            {
                QuestManager.Instance.IncreaseProgress(QuestType.CollectCoinsWithDoubler, 1);
            }
        }
    }

    private void ProcessHintEnter(HeroHint hint)
    {
        // TurnedLeft hints apply only when facing left and TurnedRight hints only when facing
        // right; hints with no condition always apply.
        if (hint.Condition == HeroHint.ConditionType.TurnedLeft && direction > 0)
        {
            return;
        }

        if (hint.Condition == HeroHint.ConditionType.TurnedRight && direction < 0)
        {
            return;
        }

        // The direction change happens on entry even when the curve check below then drops the
        // hint.
        switch (hint.Reverse)
        {
            case HeroHint.ReverseType.None:
                break;
            case HeroHint.ReverseType.Flip:
                direction *= -1;
                break;
            case HeroHint.ReverseType.TurnRight:
                direction = 1;
                break;
            case HeroHint.ReverseType.TurnLeft:
                direction = -1;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (hint.ActivateByCurve)
        {
            // The curve is sampled at game time. Below 0.5 the hint object is destroyed rather
            // than tracked; for example, the default curve gives 0 at 2 seconds.
            float curveValue = hint.ActivationCurve.Evaluate(Time.time);
            if (curveValue < 0.5f)
            {
                Destroy(hint.gameObject);
            }
            else
            {
                activeHints.Add(hint);
            }
            return;
        }
        activeHints.Add(hint);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (Utils.Check(heroHintsFilter, other.gameObject.layer))
        {
            var hint = other.GetComponent<HeroHint>();

            activeHints.Remove(hint);
        }
    }

    public bool Jump(bool useDoubleJumpIfNecessary)
    {
        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing &&
            GameStateController.Instance.CurrentState != GameStateController.GameState.Surfing)
        {
            return false;
        }

        // The ground jump needs real forward speed. Outside Playing the speed is 0, so in Surfing
        // only the air jump can fire.
        if (grounded && GetCurrentMovementSpeed() > 0.05f)
        {
            // Clearing grounded here blocks a second ground jump before the next physics step
            // checks the ground again.
            grounded = false;

            // Vertical speed is set, not added, so any fall speed is cancelled.
            rigidbodyComponent.velocity = new Vector2(rigidbodyComponent.velocity.x, JumpForce);
        }
        else
        {
            // Callers passing false, such as forced-jump hints, never spend the air jump.
            if (!useDoubleJumpIfNecessary)
            {
                return false;
            }

            if (!doubleJumpAvailible)
            {
                return false;
            }

            doubleJumpAvailible = false;

            rigidbodyComponent.velocity = new Vector2(rigidbodyComponent.velocity.x, JumpForce);
        }

        JumpSound.Play();

        return true;
    }

    private void Move()
    {
        var scale = transform.localScale;
        scale.x = direction;
        transform.localScale = scale;

        var hspeed = direction * GetCurrentMovementSpeed();

        var speedVector = new Vector2(hspeed, rigidbodyComponent.velocity.y);

        // The impulse closes part of the gap to the target speed each step. The target's y is the
        // current y speed, so only horizontal speed is steered. With a 0.02 s step and a body of
        // mass 1, about 10% of the gap closes per step.
        Vector2 changeVector = (speedVector - rigidbodyComponent.velocity) * Time.fixedDeltaTime * 5;
        rigidbodyComponent.AddForce(changeVector, ForceMode2D.Impulse);

        animator.SetFloat("speed", Math.Abs(rigidbodyComponent.velocity.x));
        animator.SetFloat("vspeed", rigidbodyComponent.velocity.y);

        int oldDistance = GameData.Instance.Distance;
        // Every 4 local units of x count as one meter on top of the banked distance; for example,
        // x 41 with 120 banked gives 130.
        int newDistance = (int) (transform.localPosition.x / 4) + GameData.Instance.DistanceFromPastLevels;
        // Distance only grows, and the quest gets just the increase, so moving back over covered
        // ground is not counted again.
        if (oldDistance < newDistance)
        {
            GameData.Instance.Distance = newDistance;

            int distanceDelta = newDistance - oldDistance;

            QuestManager.Instance.IncreaseProgress(QuestType.TravelMeters, distanceDelta);
        }
    }
    
    private float GetCurrentMovementSpeed()
    {
        if (GameStateController.Instance.CurrentState != GameStateController.GameState.Playing)
        {
            return 0f;
        }
        
        // Example: MaxSpeed 8, multiplier 1 and crouching give 4; one active hint with
        // SpeedMultiplier 1.5 then gives 6.
        var speed = MaxSpeed * SpeedMultiplier * (crouching ? 0.5f : 1f);

        HeroHint hintToRemove = null;
        foreach (HeroHint hint in activeHints)
        {
            // Hints whose curve has dropped below 0.5 add no multiplier and are taken out of the
            // set.
            if (hint.ActivateByCurve)
            {
                float curveValue = hint.ActivationCurve.Evaluate(Time.time);
                if (curveValue < 0.5f)
                {
                    hintToRemove = hint;
                    continue;
                }
            }

            speed *= hint.SpeedMultiplier;
        }

        // Removal waits until after the loop because changing a HashSet during foreach throws
        // InvalidOperationException.
        if (hintToRemove != null)
        {
            activeHints.Remove(hintToRemove);
        }

        return speed;
    }
}
