/*
 * Destroys its object Time seconds after Start.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public float Time = 1;

    void Start()
    {
        Destroy(gameObject, Time);
    }
}
