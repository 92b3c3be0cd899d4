using UnityEngine;

public class Autodestroy : MonoBehaviour
{
    /// <summary>
    /// Any value at or below zero disables the timer.
    /// </summary>
    public float second = -1;
    public bool isDestructWhenNoChild;
    private void Update()
    {
        // This check ignores isDestructWhenNoChild, so a childless object is destroyed on its
        // first Update.
        if (IsNoChild())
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
