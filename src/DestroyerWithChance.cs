/*
 * Destroys its object with probability RemoveChance, e.g. 30% for 0.3; otherwise removes only this
 * component.
 */
using UnityEngine;

public class DestroyerWithChance : MonoBehaviour
{
    public float RemoveChance;

    void Start()
    {
        if (Random.value < RemoveChance)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }
}
