/*
 * Shows equipment details through static Show. The name and three base stats are written as
 * labelled text, and a one-line bonus description is chosen by equiType. Enabling the panel also
 * enables the FigureInfoPlane and GroupPlane panels through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEquiInfoPlane : UIBase
{
    static UIEquiInfoPlane _instance;

    public Text equiName;
    public Text strength;
    public Text agile;
    public Text intelligence;
    public Text describe;

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
        // Opens the figure info and group panels whenever this panel is enabled through UIManager.
        UIManager.Enable("FigureInfoPlane");
        UIManager.Enable("GroupPlane");
    }

    public override void Init()
    {
        // Unlike UICardInfo, Init does not hide the panel.
        _instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Requires Init to have set the instance. It fills the fields and activates only this panel.
    /// </summary>
    public static void Show(EquiBackpackItem equi)
    {
        _instance.gameObject.SetActive(true);
        _instance.equiName.text = equi.equi.equiName;
        _instance.strength.text = string.Format("力量：{0}", equi.equi.strength);
        _instance.agile.text = string.Format("敏捷：{0}", equi.equi.agrle);
        _instance.intelligence.text = string.Format("智力：{0}", equi.equi.intelligence);
        _instance.describe.text = _instance.GetEquiTypeAttribute(equi);
    }

    /// <summary>
    /// Flat bonuses are cast to int, which truncates, so 7.9 shows as 7. AttackSpeed is formatted
    /// to zero decimals with a literal percent sign appended, so 12.6 shows as 13%. The remaining
    /// types use the percent format, which multiplies by 100, so 0.15 shows as 15 followed by the
    /// culture's percent sign. An unlisted type returns an empty string.
    /// </summary>
    string GetEquiTypeAttribute(EquiBackpackItem equi)
    {
        string result = string.Empty;
        switch (equi.equiType)
        {
            case EquiType.AttackNum:
                result = "额外属性：攻击力+" + ((int)equi.typeValue).ToString("F0");
                break;
            case EquiType.AttackSpeed:
                result = "额外属性：攻击速度+" + (equi.typeValue).ToString("F0") + "%";
                break;
            case EquiType.Strength:
                result = "额外属性：力量+" + ((int)equi.typeValue).ToString("F0");
                break;
            case EquiType.Agile:
                result = "额外属性：敏捷+" + ((int)equi.typeValue).ToString("F0");
                break;
            case EquiType.Intelligence:
                result = "额外属性：智力+" + ((int)equi.typeValue).ToString("F0");
                break;
            case EquiType.Physical1:
                result = "额外属性：物理伤害+" + equi.typeValue.ToString("P0");
                break;
            case EquiType.Physical2:
                result = "额外属性：物理暴击+" + equi.typeValue.ToString("P0");
                break;
            case EquiType.Physical3:
                result = "额外属性：物理爆伤+" + equi.typeValue.ToString("P0");
                break;
            case EquiType.Magic1:
                result = "额外属性：魔法伤害+" + equi.typeValue.ToString("P0");
                break;
            case EquiType.Magic2:
                result = "额外属性：魔法暴击+" + equi.typeValue.ToString("P0");
                break;
            case EquiType.Magic3:
                result = "额外属性：魔法爆伤+" + equi.typeValue.ToString("P0");
                break;
            case EquiType.Cooling:
                result = "额外属性：冷却+" + equi.typeValue.ToString("P0");
                break;
        }
        return result;
    }
}
