/*
 * Drives a chasing enemy through physics steps. Each FixedUpdate eases its horizontal velocity
 * toward the target's side, scaled by every hint trigger it is inside. It plays the attack
 * animation and sound while the player overlaps PlayerCheck, and jumps from the ground when an
 * active hint asks for it. Trigger callbacks keep the set of active hints that Move and
 * FixedUpdate read. On game over it only fires the stop trigger.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NinjaControls : MonoBehaviour {

	public Transform GroundCheck;
	public Transform PlayerCheck;
	public AudioSource AttackSound;

	public float MaxSpeed = 8f;
	public float JumpForce = 21f;

	public Transform Target;

	LayerMask heroHintsFilter;
	LayerMask obstaclesFilter;
	LayerMask playerFilter;

	Animator animator;
	Rigidbody2D rigidbodyComponent;
	bool grounded;
	float stuckFixAppliedTime;
	/// <summary>
	/// Hints whose trigger the ninja is inside; being a set, a repeated enter adds no second copy,
	/// and exit removes the hint.
	/// </summary>
	readonly HashSet<HeroHint> activeHints = new HashSet<HeroHint>();

	void Start () {
		animator = GetComponentInChildren<Animator> ();
		rigidbodyComponent = GetComponent<Rigidbody2D> ();

		heroHintsFilter = LayerMask.GetMask ("Hero Hints");
		obstaclesFilter = LayerMask.GetMask ("Obstacles");
		playerFilter = LayerMask.GetMask ("Player");

		// Falls back to the first HeroControls found in the scene.
		if (Target == null) {
			Target = FindObjectOfType<HeroControls> ().transform;
		}
	}
	
	void FixedUpdate () {
		// Fires the stop trigger on every physics step of game over and skips all movement and
		// attacks.
		if (GameStateController.Instance.CurrentState == GameStateController.GameState.GameOver) {
			animator.SetTrigger("stop");
			return;
		}

		Move ();

		if (Physics2D.OverlapCircle (PlayerCheck.position, 0.1f, playerFilter) != null) {
			animator.SetTrigger ("attack");
			if (!AttackSound.isPlaying) {
				AttackSound.Play ();
			}
		}

		// Refreshed after Move; Jump clears it, so at most one jump happens before the next ground
		// check.
		grounded = Physics2D.OverlapCircle (GroundCheck.position, 0.1f, obstaclesFilter) != null;
		// Jumps only while playing, when any active hint has its Jump flag set.
		if (GameStateController.Instance.CurrentState == GameStateController.GameState.Playing) {
			if (activeHints.Any (h => h.Jump)) {
				Jump ();
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (Utils.Check (heroHintsFilter, other.gameObject.layer)) {
			var hint = other.GetComponent<HeroHint> ();
			ProcessHintEnter (hint);
		}
	}

	void ProcessHintEnter (HeroHint hint) {
		// Directional hints register only when the velocity sign matches; Mathf.Sign(0) is 1, so a
		// ninja standing still counts as facing right.
		if (hint.Condition == HeroHint.ConditionType.TurnedLeft) {
			if (Mathf.Sign (rigidbodyComponent.velocity.x) > 0) {
				return;
			}
		}

		if (hint.Condition == HeroHint.ConditionType.TurnedRight) {
			if (Mathf.Sign (rigidbodyComponent.velocity.x) < 0) {
				return;
			}
		}

		activeHints.Add (hint);
	}

	void OnTriggerExit2D (Collider2D other) {
		if (Utils.Check (heroHintsFilter, other.gameObject.layer)) {
			var hint = other.GetComponent<HeroHint> ();
			activeHints.Remove (hint);
		}
	}

	void Move () {
		var targetVelocity = new Vector2(MaxSpeed, rigidbodyComponent.velocity.y);
		// A target on the left gives half speed backwards: MaxSpeed 8 becomes -4.
		if (Target.position.x < transform.position.x) {
			targetVelocity.x *= -.5f;
		}

		// Multipliers compound: two hints of 0.5 turn 8 into 2.
		foreach (var hint in activeHints) {
			targetVelocity.x *= hint.SpeedMultiplier;
		}

		// The impulse is 5 × fixedDeltaTime of the velocity gap; with a 0.02 s step and mass 1,
		// the gap shrinks by 10% per step, so speed eases in.
		var velocityChange = (targetVelocity - rigidbodyComponent.velocity) * Time.fixedDeltaTime * 5f;
		rigidbodyComponent.AddForce (velocityChange, ForceMode2D.Impulse);

		var scale = transform.localScale;
		// Facing follows the velocity sign, so zero velocity faces right.
		scale.x = Mathf.Sign (rigidbodyComponent.velocity.x);
		transform.localScale = scale;
	}

	void StuckFix (float targetVelocityX) {
		if (targetVelocityX > 0) {
			if (rigidbodyComponent.velocity.x < targetVelocityX / 2
			    && stuckFixAppliedTime + 1f < Time.time) {
				rigidbodyComponent.velocity = new Vector2 (rigidbodyComponent.velocity.x, JumpForce);
				stuckFixAppliedTime = Time.time;
			}

			return;
		}
	}
	
	/// <summary>
	/// Returns whether a jump happened; it only jumps when the last ground check found ground.
	/// </summary>
	public bool Jump () {
		if (grounded) {
			grounded = false;
			rigidbodyComponent.velocity = new Vector2 (rigidbodyComponent.velocity.x, JumpForce);
			return true;
		}

		return false;
	}
}
