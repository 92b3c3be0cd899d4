/*
 * Quits the application on a second Escape press within 1.5 seconds of the first, but only while
 * every object in inactiveToCheckObjs is inactive; the first press opens that window and shows a
 * notice through GlobalManager.
 */
using UnityEngine;

public class CloseAppHelper : MonoBehaviour
{
    public GameObject[] inactiveToCheckObjs;

    private float _countDown;
    private bool _isCounting;

    // Update is called once per frame
    private void Update()
    {

        bool res_isNeedCheck = true;

        for (int i = 0; i < inactiveToCheckObjs.Length; i++)
        {
            if (inactiveToCheckObjs[i].activeSelf)
            {
                res_isNeedCheck = false;
            }
        }

        if (res_isNeedCheck)
        {
            CloseCheck();
        }

    }

    private void CloseCheck()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Zero means no window is open; a press at time 10 opens one, and a second press by
            // time 11.5 quits.
            if (_countDown == 0)
            {
                _countDown = Time.time;
                _isCounting = true;
                GlobalManager.instance.NoticeMessage("Double tap return to exit game");
            }
            else
            {
                Application.Quit();
            }
        }

        if (_isCounting)
        {
            if (Time.time - _countDown > 1.5)
            {
                _countDown = 0;
                _isCounting = false;
            }
        }
    }
}
