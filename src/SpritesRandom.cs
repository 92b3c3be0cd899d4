/*
 * Assigns a random sprite from samples to the target renderer at Start.
 */
using UnityEngine;

public class SpritesRandom : MonoBehaviour
{
    public SpriteRenderer targetRenderer;
    public Sprite[] samples;

    public bool isRandomInStart = true;

    private void Start()
    {
        if (isRandomInStart)
        {
            targetRenderer.sprite = RandomSprite(samples);
        }
    }

    Sprite RandomSprite(Sprite[] samples)
    {
        // The integer Random.Range excludes its upper bound, so the index stays between 0 and
        // Length - 1.
        return samples[Random.Range(0, samples.Length)];
    }

}
