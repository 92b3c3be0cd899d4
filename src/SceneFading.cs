/*
 * Fades an image's alpha each frame according to direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneFading : MonoBehaviour
{
    public Image image;
    public float speed = 0.8f;
    public bool isToCoverd;
    public float direction;

    float alpha;

    private void Update()
    {
        // Direction 1 lowers the image's alpha by speed per second, clamped to 0..1.
        if (direction == 1)
        {
            // Example: speed 0.8 takes a fully opaque image to transparent in 1.25 seconds.
            // Direction must be exactly 1, because it is compared as a float.
            alpha = image.color.a - speed * direction * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }
        else if (direction == -1)
        {

        }
    }


}
