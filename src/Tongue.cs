/*
 * Animates a LineRenderer tongue that reaches out to a fruit, drags it back and applies it to the
 * player. StretchTo starts one stretch at a time and snapshots the target position; Update then
 * advances Stretch each frame, keeping the line's start on this object and its tip at the computed
 * point. When the stretch ends, the fruit's effect is applied, the fruit is recycled to the tree
 * and CloseMouth resets for the next call.
 */
using UnityEngine;
using System;

public class Tongue : MonoBehaviour
{
    public float stretchTime = 0.5f;

    private LineRenderer _lRen;
    private Fruit _targetFruit;

    private Vector2? _distnation;
    private float _timeCounter;

    private Vector2 _p2;
    private Fruit _holdingFruit;
    private bool _isStretching;

    private void Start()
    {
        _lRen = GetComponent<LineRenderer>();

        int lvl = GlobalManager.pData.tongueLevel;
        // The inspector value is replaced by the curve's value at the player's tongue level.
        stretchTime = GlobalManager.dHoder.tongueStretchCurve.Evaluate(lvl);

    }

    private void Update()
    {
        _lRen.SetPosition(0, transform.position);

        if(_distnation != null)
        {
            Stretch();

            _lRen.SetPosition(1, _p2);
        }

    }

    private void Stretch()
    {
        _timeCounter += Time.deltaTime;
        // lerpValue runs 0 to 1 over stretchTime; with stretchTime 0.5, t=0.1 puts the tip 40% of
        // the way out and t=0.35 (lerp 0.7) 60% of the way back.
        float lerpValue = _timeCounter / stretchTime;
        
        if(lerpValue < .5f)
        {
            _p2 = Vector2.Lerp(_lRen.GetPosition(0), (Vector2)_distnation, lerpValue * 2);
        }
        else if(lerpValue < .99f)
        {
            if(_holdingFruit == false)
            {
                _holdingFruit = _targetFruit;
            }

            float fByLv = (1 - lerpValue) * 2;
            _p2 = Vector2.Lerp(_lRen.GetPosition(0), (Vector2)_distnation, fByLv);

            _holdingFruit.transform.position = _p2;
        }
        else
        {
            _holdingFruit.Effect(LevelManager.Instance.player);
            LevelManager.Instance.tree.Recycle(_holdingFruit);

            CloseMouth();
        }
    }

    public void StretchTo(Fruit f, Action stretchSuccessCB = null)
    {
        if (_isStretching == false)
        {
            _targetFruit = f;
            _isStretching = true;

            _distnation = f.transform.position;
            _holdingFruit = null;

            _lRen.enabled = true;
            _lRen.SetPosition(1, transform.position);

            _timeCounter = 0;

            if (stretchSuccessCB != null)
                stretchSuccessCB();
        }
    }

    public void CloseMouth()
    {
        _distnation = null;
        _targetFruit = null;

        _lRen.enabled = false;

        _isStretching = false;
    }
}
