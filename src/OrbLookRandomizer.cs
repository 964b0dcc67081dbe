/*
 * Gives each orb one of four right-angle rotations (0–3 × 90°) and starts its shine animation at a
 * random normalized time, so orbs do not pulse in step.
 */
using UnityEngine;

public class OrbLookRandomizer : MonoBehaviour {
	void Start () {
		transform.localRotation = Quaternion.Euler (0, 0, Random.Range (0, 4) * 90);

		var animator = GetComponent<Animator> ();
		animator.Play ("Orb Shine", -1, Random.value);
	}
}
