/*
 * Marks a hazard with a KillerType value and has no behaviour of its own.
 */
using UnityEngine;

public class Killer : MonoBehaviour
{
    public KillerType Type;
}
