/*
 * Loads every asset under the "Equi" key asynchronously and stores each one by its asset name in a
 * shared dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class EquiManager : MonoBehaviour
{
    /// <summary>
    /// 装备数据对象池
    /// </summary>
    public static Dictionary<string, EquiScriptableObject> equiPool;

    private void Awake()
    {
        equiPool = new Dictionary<string, EquiScriptableObject>();

        List<string> assetKey = new List<string> { "Equi" };
        Addressables.LoadAssetsAsync<EquiScriptableObject>(assetKey, EquiLoadCallback, Addressables.MergeMode.Union);
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    #region 异步读取
    private void EquiLoadCallback(EquiScriptableObject obj)
    {
        // Stores the loaded asset itself, not a copy; duplicate names make Add throw.
        equiPool.Add(obj.name, obj);
    }
    #endregion

}
