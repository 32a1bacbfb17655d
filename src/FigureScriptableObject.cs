/*
 * Asset describing one unit: IDs, quality, stats, portrait, model prefab and coin value, plus the
 * figureIDs in groups that the build panel matches against placed units, and skill and group text.
 */
using UnityEngine;

public class FigureScriptableObject : ScriptableObject
{
    public uint figureID;
    public uint groupID;
    public Quality quality;
    public MainAttribute mainAttribute;
    public int strength;
    public int agrle;
    public int intelligence;
    public Sprite header;
    public string figureName;
    public GameObject model; //单位模型
    public int coin;
    public int[] groups;
    [TextArea]
    public string oneStartSkillContent;
    [TextArea]
    public string threeStartSkillContent;
    [TextArea]
    public string groupName;
    [TextArea]
    public string grouoContent;
}
