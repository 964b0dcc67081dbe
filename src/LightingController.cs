/*
 * Plays a lightning strike as a timed sequence of two particle emitters, about 2.2 seconds in all,
 * then destroys itself. If an Enemy is set, the strike first moves to it and kills it.
 */
using System.Collections;
using UnityEngine;

public class LightingController : MonoBehaviour
{
    public ParticleSystem FromTop;

    public ParticleSystem FromBottom;
    
    public Enemy DestroyByLighting;

    private void Start()
    {
        StartCoroutine(LightningCoroutine());
    }

    private IEnumerator LightningCoroutine()
    {
        ParticleSystem.EmissionModule topEmission = FromTop.emission;
        ParticleSystem.EmissionModule bottomEmission = FromBottom.emission;

        if (DestroyByLighting != null)
        {
            var position = DestroyByLighting.transform.position;
            // x is shifted back by a third of the enemy's height and y is set to 0; for example,
            // an enemy at (30, 6) puts the strike at (28, 0).
            transform.position = new Vector3(position.x - position.y / 3, 0);
        }
        
        topEmission.enabled = true;
        bottomEmission.enabled = false;
        yield return new WaitForSeconds(0.4f);
        bottomEmission.enabled = true;
        
        // The kill and its quest progress come 0.4 s in, when the bottom emitter starts.
        if (DestroyByLighting != null)
        {
            DestroyByLighting.Die();
            QuestManager.Instance.IncreaseProgress(QuestType.KillWithLighting, 1);
        }
        
        yield return new WaitForSeconds(0.2f);
        topEmission.enabled = false;
        yield return new WaitForSeconds(0.6f);
        bottomEmission.enabled = false;

        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
