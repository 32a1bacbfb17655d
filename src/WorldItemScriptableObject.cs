/*
 * Item kinds, plus an asset pairing a kind with backpack data and a world model.
 */
using UnityEngine;

public enum ItemType { Equipment, Card, Coin, ShopEquip, Figure }

public class WorldItemScriptableObject : ScriptableObject
{
    public ItemType itemType; //类型
    public BackpackItem data; //数据
    public GameObject model; //模型
}
