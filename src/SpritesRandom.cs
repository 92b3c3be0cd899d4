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
        // The int overload excludes the upper bound, so any index can come up; an empty array
        // throws.
        var ar_i = Random.Range(0, samples.Length);
        return samples[ar_i];
    }

}
