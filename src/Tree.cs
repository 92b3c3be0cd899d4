/*
 * Pools one fruit per spawn point. Start creates them all hidden under fruitField, and while
 * spawning is active, a random hidden fruit is shown every spawnTimeGap seconds. Two lists track
 * shown and hidden fruit, and Recycle returns a fruit to the hidden list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tree : MonoBehaviour
{
    public Fruit fruitSample;
    public Transform fruitField;
    public Transform[] spawnTrans;

    float _tConter;

    public float spawnTimeGap = 3;
    public bool isActiveSpawn = true;

    List<Fruit> _onFruits = new List<Fruit>();
    List<Fruit> _offFruits = new List<Fruit>();

    private void Start()
    {
        for (int i = 0; i < spawnTrans.Length; i++)
        {
            var ar_f = Instantiate(fruitSample, spawnTrans[i]);
            ar_f.SetRootTrans(spawnTrans[i]);
            _offFruits.Add(ar_f);
            // The fruit is already in the hidden list, so Recycle only hides and reparents it; it
            // keeps the spawn point's position.
            Recycle(ar_f);
        }

        // The first fruit appears after one full gap.
        _tConter = spawnTimeGap;
    }

    private void Update()
    {
        if (isActiveSpawn)
        {
            if (_tConter > 0)
            {
                _tConter -= Time.deltaTime;
            }
            else
            {
                // When no fruit is hidden, nothing spawns, but the timer still restarts.
                SpawnFruitRandom();
                _tConter = spawnTimeGap;
            }
        }
    }

    void SwitchFruit(Fruit f, AbleState state)
    {
        if (state == AbleState.Enable)
        {
            // A fruit moves only if it is in the opposite list, so repeated calls never duplicate
            // it.
            if (_offFruits.Contains(f))
            {
                _offFruits.Remove(f);
                _onFruits.Add(f);
            }
        }
        else
        {
            if (_onFruits.Contains(f))
            {
                _onFruits.Remove(f);
                _offFruits.Add(f);
            }
        }
    }

    void SpawnFruitRandom()
    {
        if (_offFruits.Count > 0)
        {
            var ar_idx = Random.Range(0, _offFruits.Count);
            var ar_f = _offFruits[ar_idx];
            ar_f.gameObject.SetActive(true);
            SwitchFruit(ar_f, AbleState.Enable);
        }
    }

    public void Recycle(Fruit f)
    {
        f.gameObject.SetActive(false);
        f.transform.parent = fruitField;
        SwitchFruit(f, AbleState.Disable);
    }

}
