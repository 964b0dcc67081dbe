/*
 * Settings for a level trigger read by the hero's controls. On entry it can turn or flip the hero,
 * gated by facing. While the hero is inside, it can force jumps, block crouching and scale speed,
 * optionally only while ActivationCurve, sampled at game time, is 0.5 or more.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class HeroHint : MonoBehaviour
{
    public enum ReverseType
    {
        None,
        Flip,
        TurnRight,
        TurnLeft
    }

    public enum ConditionType
    {
        None,
        TurnedRight,
        TurnedLeft
    }

    public bool Jump;

    public ReverseType Reverse;

    [Tooltip("If enabled, only when ActivationCurve > 0.5, this hint will be active")]
    public bool ActivateByCurve;

    public bool NoCrouchZone;

    public ConditionType Condition;

    public float SpeedMultiplier = 1f;

    /// <summary>
    /// The default curve is 1 up to about 1.5 s and 0 from about 1.5 s to 3 s.
    /// </summary>
    [Tooltip("If ActivateByCurve enabled, only when > 0.5, this hint will be active")]
    public AnimationCurve ActivationCurve = new AnimationCurve(new Keyframe(0, 1),
                                                               new Keyframe(1.499f, 1), 
                                                               new Keyframe(1.501f, 0),
                                                               new Keyframe(3, 0));
}
