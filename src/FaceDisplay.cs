/*
 * Swaps the face sprite of this object to follow the HP of the parent Creature. Each frame Update
 * pushes the current HP into a setter that compares it with the last value: a drop that leaves HP
 * above zero shows the injured sprite for stateDuration seconds, and exactly zero shows the dead
 * sprite.
 */
using System.Collections;
using UnityEngine;

public class FaceDisplay : MonoBehaviour
{
    public Sprite commonSprite;
    public Sprite injuredSprite;
    public Sprite deadSprite;
    public float stateDuration = 0.5f;
    Creature creature;
    SpriteRenderer selfSR;
    private float _hpFallower;
    private float hpFallower
    {
        set
        {
            // Only a decrease triggers the injured state, so constant or rising HP leaves the
            // sprite alone; each frame with a new drop starts another timed coroutine.
            if (value < _hpFallower && value > 0)
            {
                StartCoroutine(StartInjuredState());
            }
            else if(value==0)
            {
                selfSR.sprite = deadSprite;
            }
            _hpFallower = value;
        }
    }

    void Start()
    {
        creature = GetComponentInParent<Creature>();
        selfSR = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        hpFallower = creature.currHP;
    }

    IEnumerator StartInjuredState()
    {
        selfSR.sprite = injuredSprite;
        yield return new WaitForSeconds(stateDuration);
        selfSR.sprite = commonSprite;
    }
}
