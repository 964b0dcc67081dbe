/*
 * Slides the saw sideways along a sine curve between local x 0 and 10.
 */
using UnityEngine;

public class SawDoubleController : MonoBehaviour {

	public Transform Saw;

	void Update () 
	{
		float time;
        // Below y 0 the swing follows time. Otherwise the phase follows the hero's x offset, so an
        // offset of 12 gives phase 0 and target 5.
        if (transform.position.y < 0)
        {
            time = Time.time * 3;
        }
        else
        {            
            float deltaX = (GameStateController.Instance.Hero.transform.position.x - transform.position.x);
            time = deltaX / 3 - 4;
        }
		// MoveTowards caps the motion at 10 units per unscaled second, which keeps it smooth when
		// the time scale changes.
		float x = Mathf.MoveTowards (Saw.localPosition.x, 5 + Mathf.Sin(time) * 5, Time.unscaledDeltaTime * 10);
		Saw.localPosition = new Vector3 (x, Saw.localPosition.y);
	}
}
