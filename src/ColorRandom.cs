/*
 * Gives the SpriteRenderer on the same object a random color once, in Start, either picked from
 * colorCatalog or built channel by channel; the catalog wins when both flags are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorRandom : MonoBehaviour
{
    public bool isWithCatalog;
    public Color[] colorCatalog;

    public bool isWithValue;
    /// <summary>
    /// The x, y, z and w parts hold the red, green, blue and alpha bounds used by ValueProcess.
    /// </summary>
    public Quaternion fromNormalRGBA = new Quaternion(0f, 0f, 0f, 1f);
    public Quaternion toNormalRGBA = new Quaternion(0f, 0f, 0f, 1f);

    private SpriteRenderer selfSR;

    // Use this for initialization
    private void Start()
    {
        selfSR = this.GetComponent<SpriteRenderer>();

        if (isWithCatalog)
        {
            CatalogProcess();
        }
        else if (isWithValue)
        {
            ValueProcess();
        }
    }

    private void CatalogProcess()
    {
        // An empty catalog leaves the color unchanged.
        if (colorCatalog.Length > 0)
        {
            selfSR.color = colorCatalog[Random.Range(0, colorCatalog.Length)];
        }
    }

    private void ValueProcess()
    {
        float r = Random.Range(fromNormalRGBA.x, toNormalRGBA.x);
        float g = Random.Range(fromNormalRGBA.y, toNormalRGBA.y);
        float b = Random.Range(fromNormalRGBA.z, toNormalRGBA.z);
        float a = Random.Range(fromNormalRGBA.w, toNormalRGBA.w);

        selfSR.color = new Color(r, g, b, a);
    }
}
