/*
 * Base class for tower figures. It holds the attributes, bonuses and level shared by all
 * subclasses, and the formulas they use for attack damage, attack interval and critical hits.
 * Subclasses override Init to copy attributes from figure and then call CalculateAttackNum and
 * CalculateAttackSpeed. They override the skill, group (Activa/Dormancy), UpStar, KillEnemy, Buff
 * and Sell hooks, which are empty here.
 */
using UnityEngine;

public class Figure : MonoBehaviour, IFigureSkill, IFigureGroup, IUpStar
{
    [HideInInspector]
    public FigureScriptableObject figure;
    public Transform attackPosTrans;
    [HideInInspector] public int strength;
    [HideInInspector] public int agrle;
    [HideInInspector] public int intelligence;
    /// <summary>
    /// Used as the crit chance in Crit, a probability in the range 0 to 1 tested against a uniform
    /// random roll.
    /// </summary>
    [HideInInspector] public float physical2;
    [HideInInspector] public float magic2;
    [HideInInspector] public BackpackItem[] items;

    protected Enemy _curEnemy;
    protected Transform _transform;
    protected Vector3 _idlePos;
    [HideInInspector] public Vector3 buildPos;
    [HideInInspector] public int attackNum;
    [HideInInspector] public bool activeGroup;
    [HideInInspector] public float attackSpeed;
    [HideInInspector] public float cooling;
    /// <summary>
    /// Float bonuses like this one are truncated to int inside CalculateAttackNum.
    /// </summary>
    [HideInInspector] public float addAttackNum;
    [HideInInspector] public float addStrengthNum;
    [HideInInspector] public float addAgrleNum;
    [HideInInspector] public float addIntelligenceNum;
    /// <summary>
    /// Added into the speed total in CalculateAttackSpeed, so a negative value lengthens the
    /// interval.
    /// </summary>
    [HideInInspector] public float otherAttackSpeed;                                               //其他攻速： 比如战士光环的减少攻速

    public float attackDistance = 5;                                                        //塔的攻击距离
    /// <summary>
    /// physical1 and magic1 multiply damage before the crit roll; physical3 and magic3 are the crit
    /// multipliers, 1.5 by default.
    /// </summary>
    [HideInInspector] public float physical1 = 1;
    [HideInInspector] public float physical3 = 1.5f;
    [HideInInspector] public float magic1 = 1;
    [HideInInspector] public float magic3 = 1.5f;
    /// <summary>
    /// Starts at 10, so the first attack check passes immediately, with any attackSpeed up to 10
    /// seconds.
    /// </summary>
    protected float _attackTime = 10;                                                              //塔计时
    [HideInInspector] public int lv = 1;

    public int CalculateAttackNum(FigureScriptableObject figure)                        //计算攻击力
    {
        switch (figure.mainAttribute)
        {
            // Example: strength 20, addStrengthNum 3.7, GameData.addAttack 2 and addAttackNum 0
            // give 20+3+2+0 = 25, because the float bonuses are truncated.
            case MainAttribute.Strength:  return strength + (int)addStrengthNum + (int)GameData.addAttack + (int)addAttackNum;
            case MainAttribute.Agrle: return agrle + (int)addAgrleNum + (int)GameData.addAttack + (int)addAttackNum;
            case MainAttribute.Intelligence: return intelligence + (int)addIntelligenceNum + (int)GameData.addAttack + (int)addAttackNum;
            // An unrecognised main attribute yields 0 damage.
            default: return 0;
        }
    }
    public virtual void KillEnemy()
    {

    }
    public virtual void CalculateAttackSpeed(float num)                                     //计算攻速 base（100）
    {
        float agrlePlus = agrle / 10f;                                                      //攻速：1点敏捷增加 0.1%攻速
        float numPlus = num;
        float attributePlus = GameData.addAttackSpeed;                                      //属性攻速
        float otherPlus = otherAttackSpeed;                                                 //其他攻速
        // Example: agrle 50 gives 5, plus num 100, attribute speed 0 and other 0, for a total of
        // 105.
        float attackSpeedPlus = agrlePlus + numPlus + attributePlus + otherPlus;            //总的攻速
        // The interval is 100 divided by the total: 100/105 ≈ 0.95 s. A higher total gives a
        // shorter interval.
        attackSpeed = 100 / attackSpeedPlus;                                                //攻击间隔
        if (attackSpeed < .2f)
        {                                                                                   //最屌攻击间隔
            // Any total of 500 or more is clamped to a 0.2 s interval.
            attackSpeed = .2f;
        }
    }
    protected float Crit(float num1, float num2, float num3)                                //返回真实攻击数值
    {
        float damage = num2;
        // The roll is compared strictly, so num1 of 0 never crits and num1 of 1 always does.
        // Example: num1 0.25, num2 40, num3 1.5 gives 60 a quarter of the time and 40 otherwise.
        if (Random.Range(0f, 1f) < num1)
        {
            damage = num2 * num3;
        }
        return damage;
    }
    public virtual void Init()
    {
    }
    public virtual void OneStarSkill()
    {

    }
    public virtual void ThreeStarSkill()
    {
    }
    public virtual void Activa()
    {
    }

    public virtual void Dormancy()
    {
    }

    public virtual void UpStar()
    {
    }
    public virtual void Move()
    {
        //销毁时激活的BUFF干掉
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            // Calls Buff on every figure in GameData.pushFigures, so each one recomputes its own
            // buff after this figure moves.
            GameData.pushFigures[i].Buff();
        }
    }
    public virtual void Buff()
    {
    }
    public virtual void Sell()
    {
    }
}
