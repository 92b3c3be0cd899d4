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
        // Direction 1 lowers alpha by speed per second, clamped to 0..1.
        if (direction == 1)
        {
            alpha -= speed * direction * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
        }
        else if (direction == -1)
        {

        }
    }


}
