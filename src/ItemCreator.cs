using UnityEngine;

public class ItemCreator : MonoBehaviour
{

    public GameObject[] targets;

    public bool isWorldSpace;
    public Vector3 position;


    void CreateTarget(int idx)
    {
        // When not world space, position is converted from world into this object's local space
        // before spawning.
        var ar_p = isWorldSpace ? position : transform.InverseTransformPoint(position);
        Instantiate(targets[idx], ar_p, Quaternion.identity);
    }

    void CreateTargetAndDestroySelf(int idx)
    {
        CreateTarget(idx);
        Destroy(gameObject);
    }
}
