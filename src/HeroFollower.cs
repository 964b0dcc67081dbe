/*
 * Each physics step copies the Player's local x into this object's, leaving y and z unchanged.
 */
using UnityEngine;

public class HeroFollower : MonoBehaviour
{
    public Transform Player;

    private void FixedUpdate()
    {
        var position = transform.localPosition;
        position.x = Player.localPosition.x;
        transform.localPosition = position;
    }
}
