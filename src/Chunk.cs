using UnityEngine;

/// <summary>
/// Component contains chunk data
/// </summary>
public class Chunk : MonoBehaviour
{
    /// <summary>
    /// Flat 0.5 spawn probability from 0 to 300 distance.
    /// </summary>
    public AnimationCurve ProbabilityFromDistance = new AnimationCurve(
        new Keyframe(0, 0.5f), 
        new Keyframe(300, 0.5f));

    public int Width = 1;
}
