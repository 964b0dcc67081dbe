using UnityEngine;

public class CollisionSound : MonoBehaviour
{
    public AudioSource Sound;

    [Range(0, 1)]
    public float VolumeMultiplier = 1;

    private void OnCollisionEnter2D(Collision2D other)
    {
        float force = Mathf.Abs(other.relativeVelocity.y);
        // Vertical speeds up to 5 stay silent; full volume is reached at 15, e.g. speed 10 gives
        // 0.5.
        force -= 5.0f; // makes sense not to play sound for too low force collisions
        force /= 10.0f;
        force = Mathf.Clamp01(force);

        if (force > .01)
        {
            Sound.volume = force * VolumeMultiplier;
            Sound.pitch = Random.Range(0.7f, 1.3f);
            Sound.Play();
        }
    }
}
