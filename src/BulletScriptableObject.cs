/*
 * A data asset pairing an integer id with a model prefab.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class BulletScriptableObject : ScriptableObject
{

    [SerializeField]
    public int id;

    [SerializeField]
    public GameObject model;//模型
}
