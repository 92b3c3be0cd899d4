/*
 * Destroys its GameObject once a countdown of second seconds runs out, or once it has no children;
 * the default of -1, or any value of zero or less, turns the timer off.
 */
using UnityEngine;

public class Autodestroy : MonoBehaviour
{
    public float second = -1;
    public bool isDestructWhenNoChild;
    private void Update()
    {
        // With isDestructWhenNoChild set, the object goes once its last child has gone.
        if (isDestructWhenNoChild && IsNoChild())
        {
            Destroy(this.gameObject);
        }
        if (second > 0)
            TimeProcess();
    }

    private bool IsNoChild()
    {
        return !(this.transform.childCount > 0);
    }

    private void TimeProcess()
    {
        second -= Time.deltaTime;
        if (second <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
