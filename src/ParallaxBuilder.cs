/*
 * Moves a parallax layer against its parent's x and recycles its children as scenery. When no
 * child lies near the right screen edge, it takes a random child that has scrolled off the left
 * edge. It places that child past the rightmost child with a gap, sometimes mirrored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxBuilder : MonoBehaviour {
	public float Multiplier = 1;
	public float ObjectDistance = 10; // distance in same screen size where next object will be spawned
	public float ObjectDistanceRandomAddition = 5; // random addition on top of object distance
	public float ObjectWidth = 3;

	void FixedUpdate () {
		var position = transform.localPosition;
		// The layer shifts by -Multiplier times the parent's x, so a multiplier below 1 lags
		// behind.
		position.x = -transform.parent.position.x * Multiplier;
		transform.localPosition = position;

		if (IsNeedToSpawnNewObject()) {
			var availableTransforms = new List<Transform> ();
			var viewportCoordinate = Camera.main.ViewportToWorldPoint(new Vector3(0, 0));
			var minX = viewportCoordinate.x - ObjectWidth;
			var maxX = float.MinValue;
			foreach (Transform child in transform) {
				// Only children more than ObjectWidth past the left edge can be reused, so they
				// are fully off screen.
				if (child.position.x < minX) {
					availableTransforms.Add (child);
				}

				if (child.position.x > maxX) {
					maxX = child.position.x;
				}
			}

			var randomTransform = availableTransforms[Random.Range(0, availableTransforms.Count)];
			var newPosition = randomTransform.position;
			// With maxX 20, ObjectWidth 3, ObjectDistance 10 and addition 5, the new x lies
			// between 33 and 38.
			newPosition.x = maxX + ObjectWidth + ObjectDistance +
			                Random.Range (0, ObjectDistanceRandomAddition);
			randomTransform.position = newPosition;

			var localScale = randomTransform.localScale;
			// Flips half the time; flips add up across reuses, so the sign toggles.
			if (Random.value > .5) {
				localScale.x *= -1;
			}

			randomTransform.localScale = localScale;
		}
	}

	/// <summary>
	/// True when every child is left of the right screen edge minus ObjectDistance, and also when
	/// the layer has no children.
	/// </summary>
	private bool IsNeedToSpawnNewObject () {
		var viewportCoordinate = Camera.main.ViewportToWorldPoint(new Vector3(1, 0));
		var lastObjectPosition = viewportCoordinate.x - ObjectDistance;
		foreach (Transform child in transform) {
			if (child.position.x > lastObjectPosition) {
				return false;
			}
		}

		return true;
	}
}
