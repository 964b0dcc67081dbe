/*
 * Runs its child animator five times faster and, each frame, fades by one alpha unit per second
 * while rising three units per second.
 */
using UnityEngine;

public class CoinPlusOneAnimation : MonoBehaviour
{
    SpriteRenderer rendererComponent;

    void Start()
    {
        rendererComponent = GetComponentInChildren<SpriteRenderer>();

        GetComponentInChildren<Animator>().speed = 5;
    }

    void Update()
    {
        var color = rendererComponent.color;
        color.a -= Time.deltaTime;
        rendererComponent.color = color;

        transform.Translate(0, 3 * Time.deltaTime, 0);
    }
}
