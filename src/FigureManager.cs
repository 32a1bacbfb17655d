/*
 * Loads four rarity groups of figure card assets through Addressables, each under its own key and
 * into its own list. Callers then read cards by index or at random from a group. Loading is
 * asynchronous, so each list fills only as its callbacks arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class FigureManager : MonoBehaviour
{
    /// <summary>
    /// Becomes true as soon as the first SSR asset arrives. It does not wait for the other three
    /// groups or for the remaining SSR assets.
    /// </summary>
    public static bool loadComplete;

    /// <summary>
    /// One list per rarity, filled in Addressables callback order.
    /// </summary>
    public static List<FigureScriptableObject> n_Card_BackpackItemGroup;
    public static List<FigureScriptableObject> r_Card_BackpackItemGroup;
    public static List<FigureScriptableObject> sr_Card_BackpackItemGroup;
    public static List<FigureScriptableObject> ssr_Card_BackpackItemGroup;

    private void Awake()
    {
        n_Card_BackpackItemGroup = new List<FigureScriptableObject>();
        r_Card_BackpackItemGroup = new List<FigureScriptableObject>();
        sr_Card_BackpackItemGroup = new List<FigureScriptableObject>();
        ssr_Card_BackpackItemGroup = new List<FigureScriptableObject>();

        {
            // Each block scopes its own assetKey so that the same variable name can be reused.
            List<string> assetKey = new List<string> { "N_Card_BackpackItem" };
            Addressables.LoadAssetsAsync<FigureScriptableObject>(assetKey, NCardBackpackItemGroupLoadCallback, Addressables.MergeMode.Union);
        }

        {
            List<string> assetKey = new List<string> { "R_Card_BackpackItem" };
            Addressables.LoadAssetsAsync<FigureScriptableObject>(assetKey, RCardBackpackItemGroupLoadCallback, Addressables.MergeMode.Union);
        }

        {
            List<string> assetKey = new List<string> { "SR_Card_BackpackItem" };
            Addressables.LoadAssetsAsync<FigureScriptableObject>(assetKey, SRCardBackpackItemGroupLoadCallback, Addressables.MergeMode.Union);
        }

        {
            List<string> assetKey = new List<string> { "SSR_Card_BackpackItem" };
            Addressables.LoadAssetsAsync<FigureScriptableObject>(assetKey, SSRCardBackpackItemGroupLoadCallback, Addressables.MergeMode.Union);
        }
    }

    #region 异步读取
    private void NCardBackpackItemGroupLoadCallback(FigureScriptableObject obj)
    {
        n_Card_BackpackItemGroup.Add(obj);
    }

    private void RCardBackpackItemGroupLoadCallback(FigureScriptableObject obj)
    {
        r_Card_BackpackItemGroup.Add(obj);
    }

    private void SRCardBackpackItemGroupLoadCallback(FigureScriptableObject obj)
    {
        sr_Card_BackpackItemGroup.Add(obj);
    }

    private void SSRCardBackpackItemGroupLoadCallback(FigureScriptableObject obj)
    {
        ssr_Card_BackpackItemGroup.Add(obj);

        // Set on every SSR callback, so it is already true after the first one.
        loadComplete = true;
    }

    #endregion

    #region static 
    /// <summary>
    /// 获得N商店卡
    /// </summary>
    public static FigureScriptableObject GetNCard_BackpackItem(int index)
    {
        // An out-of-range index throws ArgumentOutOfRangeException.
        return n_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 按概率获得N商店卡 (随机获得N商店卡)
    /// </summary>
    public static FigureScriptableObject GetRangeNCardBackpackItem()
    {
        // While the list is still empty, Random.Range(0, 0) returns 0 and the indexer below
        // throws.
        int index = Random.Range(0, n_Card_BackpackItemGroup.Count);
        return n_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 获得R商店卡
    /// </summary>
    public static FigureScriptableObject GetRCardBackpackItem(int index)
    {
        return r_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 按概率获得R商店卡（随机获得R商店卡）
    /// </summary>
    public static FigureScriptableObject GetRangeRCardBackpackItem()
    {
        int index = Random.Range(0, r_Card_BackpackItemGroup.Count);
        return r_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 获得SR商店卡
    /// </summary>
    public static FigureScriptableObject GetSRCardBackpackItem(int index)
    {
        return sr_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 按概率获得SR卡（随机获得SR卡）
    /// </summary>
    public static FigureScriptableObject GetRangeSRCardBackpackItem()
    {
        int index = Random.Range(0, sr_Card_BackpackItemGroup.Count);
        return sr_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 获得SSR商店卡
    /// </summary>
    public static FigureScriptableObject GetSSRCardBackpackItem(int index)
    {
        return ssr_Card_BackpackItemGroup[index];
    }

    /// <summary>
    /// 按概率获得SSR卡（随机获得SSR卡）
    /// </summary>
    public static FigureScriptableObject GetRangeSSRCardBackpackItem()
    {
        int index = Random.Range(0, ssr_Card_BackpackItemGroup.Count);
        return ssr_Card_BackpackItemGroup[index];
    }

    #endregion
}
