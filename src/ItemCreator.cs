using UnityEngine;

public class ItemCreator : MonoBehaviour
{

    public GameObject[] targets;

    public bool isWorldSpace;
    public Vector3 position;


    void CreateTarget(int idx)
    {
        // When not world space, position is in this object's local space and is converted to world
        // space before spawning.
        var ar_p = isWorldSpace ? position : transform.TransformPoint(position);
        Instantiate(targets[idx], ar_p, Quaternion.identity);
    }

    void CreateTargetAndDestroySelf(int idx)
    {
        CreateTarget(idx);
        Destroy(gameObject);
    }
}
