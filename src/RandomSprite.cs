/*
 * Shows one randomly chosen sprite from Sprites at start.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    public Sprite[] Sprites;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(0, Sprites.Length)];
    }
}
