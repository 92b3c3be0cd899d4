/*
 * Runs a level's waves one at a time. Awake loads the level template named by
 * GlobalManager.currentLevel and passes its wave cap to LevelManager, so both singletons must
 * already exist. StartSpawnProcess chains three coroutines. PreWave waits, SpawnInWave
 * instantiates the current wave's enemies under field, and AfterWave waits for the field to empty.
 * AfterWave then either advances LevelManager.wave and starts over, or invokes OnAllWaveOver after
 * the last wave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public struct WaveData
{
    public int enemyAmount;
    public SpawnPossiblePair[] SpawnDatas;

    /// <summary>
    /// Each read rolls again. With weights 30 and 70, dice runs 0 to 99; dice 45 passes the first
    /// running total of 30 and stops at 100, which picks the second code. If all weights are zero,
    /// dice is 0, no total exceeds it, and code 0 comes back.
    /// </summary>
    public int finalCode 
    {
        get
        {
            //가중치 총합 확인
            int sum = 0;
            for (int i = 0; i < SpawnDatas.Length; i++)
                sum += SpawnDatas[i].weight;

            //주사위
            int dice = UnityEngine.Random.Range(0, sum);

            //당첨된 litem 가져오기
            int acc = 0;
            for (int i = 0; i < SpawnDatas.Length; i++)
            {
                acc += SpawnDatas[i].weight;
                if (acc > dice)
                    return SpawnDatas[i].enemyCode;
            }

            Debug.Log("FinalCode Overflow");
            return 0;
        }
    }
}

public class EnemySpawner : MonoBehaviour
{
    [Header("Runtime")]
    public WaveData[] waveDatas;
    public List<GameObject> currRoundEnemy;

    public Transform spawnPoint;
    public Transform field;

    public UnityEvent OnAllWaveOver;


    //다른 정보가 필요한 캐싱들
    DataHolder _dH;
    LimitedTemplate _lT;
    LevelManager _lM;

    //세팅값
    [Header("Setting")]
    public float preAfterWaveCD = 2f;
    public float singleSpawnCD = 0.5f;

    void Awake()
    {
        _dH = (DataHolder)Resources.Load("dataHolder", typeof(DataHolder));
        _lT = (LimitedTemplate)Resources.Load("Levels/" + GlobalManager.instance.currentLevel, typeof(LimitedTemplate));
        _lM = LevelManager.Instance;

        _lM.maxWave = _lT.maxWave;
        waveDatas = _lT.template;
    }

    public void StartSpawnProcess()
    {
        StartCoroutine(PreWave());
    }

    IEnumerator PreWave()
    {
        yield return new WaitForSeconds(preAfterWaveCD);
        StartCoroutine(SpawnInWave());
    }

    IEnumerator SpawnInWave()
    {
        // LevelManager.wave is 1-based, hence the index currWave-1.
        int currWave = LevelManager.Instance.wave;
        //지정된 정보대로 스폰할 녀석 개체수만큼 계속 스폰
        for (int i = 0; i < waveDatas[currWave-1].enemyAmount; i++)
        {
            //프리팹 가져다 배치
            Spawn(currWave, waveDatas[currWave-1].finalCode);
            // With singleSpawnCD at 0.5, the gap between spawns is 0.375 to 0.625 seconds.
            yield return new WaitForSeconds(singleSpawnCD * UnityEngine.Random.Range(0.75f, 1.25f));
        }

        StartCoroutine(AfterWave());
    }

    IEnumerator AfterWave()
    {
        //코루틴으로 끝마쳤을 때, 
        //필드에 잔존 객체가 없을 때 이후 과정 실행.
        var spawnerField = LevelManager.Instance.spawner.field;
        yield return new WaitUntil(()=> spawnerField.childCount == 0);

        //후속 웨이브가 존재하면, (기존 웨이브 정보 배열의 duedate를 확인하고 스폰)
        if (waveDatas.Length > _lM.wave)
        {
            // Together with PreWave's own wait, the pause between a cleared field and the next
            // wave's first spawn is twice preAfterWaveCD, 4 seconds by default.
            yield return new WaitForSeconds(preAfterWaveCD);

            LevelManager.Instance.wave++;
            StartSpawnProcess();
        }
        //아니면, 이벤트 발동시키고 종료
        else
            OnAllWaveOver.Invoke();

    }

    public void Spawn(int wave, int enemyCode)
    {
        var enemy = Instantiate(_dH.enemyRef[enemyCode], spawnPoint.position, Quaternion.identity, field);
        currRoundEnemy.Add(enemy);
    }

}
