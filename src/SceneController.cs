/*
 * Runs inspector-configured events on Awake and switches scenes through GlobalManager after an
 * optional delay. It also sets the time scale and the current level name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class SceneController : MonoBehaviour
{
    public UnityEvent OnAwakeInitialize;

    public void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    private void Awake()
    {
        OnAwakeInitialize.Invoke();
    }

    IEnumerator WaitSecondToScene(float sec, string sceneName)
    {
        Debug.Log("Loading[" + sceneName + "]after" + sec + "seconds.");
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the switch never happens.
        // Even with a delay of 0, the switch happens only after the coroutine resumes, not during
        // the call.
        yield return new WaitForSeconds(sec);
        GlobalManager.instance.SwitchScene(sceneName);
    }

    public void ToScene(string name)
    {
        StartCoroutine(WaitSecondToScene(0, name));
    }

    public void SecondsToMainMenu(float sec = 2)
    {
        StartCoroutine(WaitSecondToScene(sec, "MainMenu"));
    }

    public void SetLevelSettingName(string name)
    {
        GlobalManager.instance.currentLevel = name;
    }


}
