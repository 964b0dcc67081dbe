using UnityEngine;

public class ElevatorController : MonoBehaviour
{
    public Transform Platfrom;
    public Transform ShaftBody;
    public Transform ShaftCenter;

    public AnimationCurve Animation;

    void Update()
    {
        float val;

        // Only an elevator at y >= 0 follows the hero; others animate on a loop.
        if(transform.position.y < 0) // hero is not in this floor: simple body animation
        {
            val = Animation.Evaluate(Time.time);
        }
        else // hero is in this floor: position depends on hero x position
        {
            var shift = GameStateController.Instance.Hero.transform.position.x - transform.position.x; // shift = heroX - platformX
            // The curve is sampled per 8 units of hero offset.
            val = Animation.Evaluate(shift / 8);
        }

        Platfrom.localPosition = new Vector3(Platfrom.localPosition.x, -6.65f * val);
        ShaftCenter.localPosition = new Vector3(ShaftCenter.localPosition.x, -4.48f - 4.06f * val);
        // At val 1 the shaft body shrinks to a third of its height.
        ShaftBody.localScale = new Vector3(ShaftBody.localScale.x, 1 - val * 2/3);
    }
}
