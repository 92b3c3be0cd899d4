/*
 * Destroys any object entering this 2D trigger whose tag matches one of targetTags.
 */
using UnityEngine;

public class TriggerDestroyer : MonoBehaviour
{

    public string[] targetTags;

    private void OnTriggerEnter2D(Collider2D other)
    {
        for (int i = 0; i < targetTags.Length; i++)
        {
            if (other.CompareTag(targetTags[i]))
            {
                Destroy(other.gameObject);
            }
        }
    }

}
