/*
 * Each MakeStep plays the step clip with a slightly varied pitch, alternating volume 0.7 and 0.3.
 */
using UnityEngine;

public class HeroStepSound : MonoBehaviour
{
    private AudioSource audioSource;

    private bool quiet;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void MakeStep()
    {
        audioSource.pitch = 1 + Mathf.Sin(Time.deltaTime/3) * 0.12f;
        audioSource.PlayOneShot(audioSource.clip, quiet ? 0.3f : 0.7f);
        quiet = !quiet;
    }
}
