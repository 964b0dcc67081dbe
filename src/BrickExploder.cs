/*
 * On the first trigger contact, pushes each brick piece away from this object and plays a sound.
 * After one real-time second it fades all renderers out, then destroys the pieces and itself.
 */
using System.Collections;
using System.Linq;

using UnityEngine;

public class BrickExploder : MonoBehaviour
{
    public Rigidbody2D[] Rigidbodies;
    public SpriteRenderer[] Renderers;
    public AudioSource ExplodeSound;

    Color brickColor;
    bool usedUp = false;

    public float ForceAmount = 100;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (usedUp)
        {
            return;
        }
        usedUp = true;

        foreach (var rigidbody in Rigidbodies)
        {
            var bodyPos = rigidbody.transform.localPosition;
            // The push points from this object toward the piece, with length ForceAmount; a piece
            // at the same position gets no push.
            var diff = (bodyPos - transform.localPosition).normalized * ForceAmount;

            rigidbody.AddForce(diff);
        }

        ExplodeSound.Play();

        StartCoroutine(FadeBricksCoroutine());
    }

    IEnumerator FadeBricksCoroutine()
    {
        yield return new WaitForSecondsRealtime(1);

        brickColor = Renderers.First().color;

        // The fade steps by three times the unscaled frame time, so it lasts about a third of a
        // second regardless of timeScale; alpha is then forced to 0 because the loop can stop
        // short of 1.
        for (float i = 0; i < 1; i += Time.unscaledDeltaTime * 3)
        {
            brickColor.a = 1 - i;
            foreach (var renderer in Renderers)
            {
                renderer.color = brickColor;
            }
            yield return new WaitForEndOfFrame();
        }

        brickColor.a = 0;
        foreach (var renderer in Renderers)
        {
            renderer.color = brickColor;
        }

        foreach (var rigidbody in Rigidbodies)
        {
            Destroy(rigidbody.gameObject);
        }

        Destroy(gameObject);
    }
}
