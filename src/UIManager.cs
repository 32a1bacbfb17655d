/*
 * Registers every UIBase in the scene, inactive ones included, by GameObject name, and lets other
 * code show, hide or fetch a panel by that name. Unknown names throw KeyNotFoundException, and all
 * calls need Awake to have run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI管理(启用 or 禁用 UI)
/// </summary>
public class UIManager : MonoBehaviour
{
    private Dictionary<string, UIBase> _uiDic;

    private static UIManager _instance;

    private void Awake()
    {
        _uiDic = new Dictionary<string, UIBase>();

        _instance = this;

        // The true argument also finds inactive objects, so hidden panels get registered.
        UIBase[] uis = FindObjectsOfType<UIBase>(true);
        foreach (var item in uis)
        {
            item.Init();
            // Each panel's Init runs before it is registered; two panels with the same name make
            // Add throw.
            _uiDic.Add(item.name, item);
        }
    }

    private void Update()
    {
    }

    public static void Enable(string key)
    {
        _instance._uiDic[key].Enable();
    }
    public static void Disable(string key)
    {
        _instance._uiDic[key].Disable();
    }

    public static UIBase GetUI(string key)
    {
        return _instance._uiDic[key];
    }
}
