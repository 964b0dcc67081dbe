/*
 * Scrolls a tiling layer against its parent's x, wrapping every Width units so a repeating sprite
 * seems endless.
 */
using UnityEngine;

public class ParallaxScroller : MonoBehaviour {
	public float Multiplier = 1;
	public bool AutoWidth = true;
	public float Width  = 100;

	void Start () {
		if (AutoWidth) {
			Width = GetComponentInChildren<SpriteRenderer> ().bounds.size.x;
		}
	}
	
	void FixedUpdate () {
		var position = transform.localPosition;
		// Parent x 250, Multiplier 0.5, Width 100: 125 wraps to 25, so x is -25.
		position.x = -Mathf.Repeat(transform.parent.position.x * Multiplier, Width);
		transform.localPosition = position;
	}
}
