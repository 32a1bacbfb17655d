/*
 * Asset holding one equipment entry's quality, icon, name, stats and coin value.
 */
using UnityEngine;

public class EquiScriptableObject : ScriptableObject
{
    public Quality quality;
    public Sprite icon; //UI图标
    public string equiName; //装备名字
    public int strength;
    public int agrle;
    public int intelligence;
    public int coin;
}
