/*
 * Keeps one pool of enemy instances per enemy prefab, keyed by the prefab's name. It creates the
 * shared waveEnemys list that the wave logic fills and clears. Prefabs arrive asynchronously
 * through Addressables, so a pool exists only after its callback has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class EnemyManager : MonoBehaviour
{
    private static EnemyManager _instance;

    public static List<Enemy> waveEnemys;
    /// <summary>
    /// Key is the prefab's name; CheckpointManager indexes it with its enemy keys.
    /// </summary>
    public static Dictionary<string, Pool<GameObject>> enemyTypesPool;

    private void Awake()
    {
        _instance = this;
        enemyTypesPool = new Dictionary<string, Pool<GameObject>>();
        waveEnemys = new List<Enemy>();

        List<string> assetKey = new List<string> { "Enemy" };
        // The callback runs once for each asset carrying the "Enemy" key.
        Addressables.LoadAssetsAsync<GameObject>(assetKey, EnemyLoadCallback, Addressables.MergeMode.Union);
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    #region 异步读取
    private void EnemyLoadCallback(GameObject obj)
    {
        Enemy enemy = obj.GetComponent<Enemy>();
        // Prewarms one inactive instance. A second prefab with the same name makes Dictionary.Add
        // throw.
        enemyTypesPool.Add(enemy.name, new Pool<GameObject>(enemy.gameObject, 1));
    }
    #endregion
}
