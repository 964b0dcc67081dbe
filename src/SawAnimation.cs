/*
 * Spins the first two child transforms about z, at 150 and 100 degrees per second.
 */
using UnityEngine;

public class SawAnimation : MonoBehaviour {

	Transform sprite1;
	Transform sprite2;

	void Start () 
	{
		sprite1 = transform.GetChild(0);
		sprite2 = transform.GetChild(1);
	}

	void Update () 
	{
		sprite1.Rotate(0, 0, Time.deltaTime * 150);
		sprite2.Rotate(0, 0, Time.deltaTime * 100);
	}
}
