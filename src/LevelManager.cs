using UnityEngine;
using UnityEngine.Events;

[DefaultExecutionOrder(-1)]
public class LevelManager : MonoBehaviour {

    #region ManageInitializes
    public static LevelManager Instance;
    /// <summary>
    /// Set in Awake, which runs before the other scripts' Awake, so they can use it from their
    /// Awake or Start; the last instance to wake wins.
    /// </summary>
    private void Awake()
    {
        Instance = this;    
    }

    public int coinCount = 0;
    public int dustCrystalCount = 0;
    #endregion

    #region Assign Manually
    [Space]
    [Header("Assign Manually")]
    public Player player;
    public EnemySpawner spawner;
    public Launcher launcher;
    public Tree tree;
    public UnityEvent OnPlayerDead;
    #endregion

    #region Assign When Runtime
    [Header("Assign When Runtime")]
    public int maxWave = 10;
    public int wave = 1;
    #endregion

    #region Unity Methods

    private void Start()
    {
        // Spawning starts only after every Awake has run.
        spawner.StartSpawnProcess();
    }

    #endregion


}
