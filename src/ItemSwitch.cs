/*
 * Shows one entry of items at a time. A timed state shows an index for half a second or one second
 * and then returns to index 0. While a timed state is running, new timed requests are ignored, and
 * SwitchItemImmediately cancels it by stopping every coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ItemSwitch : MonoBehaviour
{
    public GameObject[] items;

    Coroutine _currCoroutine;

    /// <summary>
    /// An index outside the array deactivates every item.
    /// </summary>
    void SwitchToIndex(int idx)
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetActive(i == idx);
        }
    }

    public void SwitchItemImmediately(int idx)
    {
        StopAllCoroutines();
        _currCoroutine = null;
        SwitchToIndex(idx);
    }

    public void StartStateForHalfSec(int idx)
    {
        if (_currCoroutine == null)
        {
            _currCoroutine = StartCoroutine(StateProcessForSec(idx, 0.5f));
        }
    }

    public void StartStateForOneSec(int idx)
    {
        if (_currCoroutine == null)
        {
            _currCoroutine = StartCoroutine(StateProcessForSec(idx, 1));
        }
    }

    IEnumerator StateProcessForSec(int idx, float sec)
    {
        SwitchToIndex(idx);
        yield return new WaitForSeconds(sec);
        SwitchToIndex(0);
        _currCoroutine = null;
    }

}
