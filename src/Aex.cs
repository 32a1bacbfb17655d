/*
 * A tower figure that hits the first enemy in range. Each attack has a 5% chance to be replaced by
 * a strength-based skill hit, which shows a pooled effect at the enemy's header for one second. At
 * star level 3 the skill hits every wave enemy within squared distance 10 of the target, not only
 * the target. The group bonus adds 100 to strength, agrle and intelligence and Dormancy subtracts
 * it. Both recompute attackNum and attack speed and redraw the info panel if it is open. Effects
 * popped from _skillPool are recorded in _skillList so Sell can destroy them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Aex : Figure
{
    private Animator _animator;
    private Pool<GameObject> _skillPool;
    /// <summary>
    /// Every effect object ever popped from the pool, kept without duplicates so Sell can reach it
    /// whether it is active or waiting in the pool.
    /// </summary>
    private List<GameObject> _skillList;

    public GameObject skill1;

    public AudioClip skillClip;

    public override void Init()
    {
        _transform = transform;
        _skillPool = new Pool<GameObject>(skill1, 0);
        _skillList = new List<GameObject>();

        _animator = GetComponent<Animator>();
        strength = figure.strength;
        agrle = figure.agrle;
        intelligence = figure.intelligence;
        attackNum = CalculateAttackNum(figure);
        attackSpeed = 1;
        activeGroup = false;
        items = new BackpackItem[5];

        CalculateAttackSpeed(100);
    }

    public override void OneStarSkill()
    {
        
    }

    public override void ThreeStarSkill()
    {
    }

    public override void Activa()
    {
        // 第13名观察者
        activeGroup = true;
        // Activa and Dormancy have to be paired one to one, because the flat 100 is added and
        // removed without checking activeGroup.
        strength += 100;
        agrle += 100;
        intelligence += 100;
        cooling = 1;
        attackNum = CalculateAttackNum(figure);
        CalculateAttackSpeed(100);

        // The info panel is redrawn only when it is already open, so the displayed stats follow
        // the change.
        if (UIManager.GetUI("FigureInfo").gameObject.activeSelf)
        {
            UIFigureInfo.Show2(this);
        }
    }

    public override void Dormancy()
    {
        activeGroup = false;
        strength -= 100;
        agrle -= 100;
        intelligence -= 100;
        attackNum = CalculateAttackNum(figure);
        CalculateAttackSpeed(100);

        if (UIManager.GetUI("FigureInfo").gameObject.activeSelf)
        {
            UIFigureInfo.Show2(this);
        }
    }

    public override void UpStar()
    {
        CalculateAttackSpeed(100);
        attackNum = CalculateAttackNum(figure);
    }

    public override void KillEnemy()
    {

    }

    private void Awake()
    {

    }

    // Start is called before the first frame update
    private void Start()
    {
        _idlePos = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 100);
    }

    // Update is called once per frame
    private void Update()
    {
        // There is no skill timer here; the skill can only come from an attack roll below.
        _attackTime += Time.deltaTime;

        // 如果目标搜没追找敌人
        if (_curEnemy == null)
        {
            // slerp是一种球面插值的方法，就是每帧的移动都是球面上的一段弧线，而不是lerp的直线段，slerp适用于旋转，而lerp适用于位移，slerp方法参数(A,B,i),
            // 其中参数A替代lerp里面的a表示A点开始插值，B表示球面上的某点(不是直线上的B，只有LERP是哪条直线的起点和终点，SLERP是球面上的某点，而不指定到这个球面点是如何移动，如何旋转，保持什么姿态，参数I表示插值的次数多一少一的问题
            transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_idlePos - _transform.localPosition), 0.1f);
            // 查找敌人
            if (EnemyManager.waveEnemys.Count == 0)
            {
                return;
            }

            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
            {
                float distance = (EnemyManager.waveEnemys[i].transform.localPosition - _transform.localPosition).sqrMagnitude;
                float value = attackDistance * attackDistance;
                if (distance < value)
                {
                    _curEnemy = EnemyManager.waveEnemys[i];
                    return;
                }
            }

            return;
        }

        transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_curEnemy.transform.localPosition - _transform.localPosition), 0.5f);

        // 攻击冷却
        if (_attackTime >= attackSpeed && !_curEnemy.Die())
        {
            _attackTime = 0;
            _animator.SetTrigger("Attack");

            // 技能
            if (TriggerEff())
            {
                if (lv == 3)
                {
                    // 查找当前攻击怪物附近范围内的怪物
                    List<Enemy> list = new List<Enemy>();
                    // The search is centred on the current target, not the tower; squared distance
                    // under 10 means within about 3.16 units, and the target itself is included at
                    // distance 0.
                    for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
                    {
                        Enemy enemy = EnemyManager.waveEnemys[i];
                        float distance = (enemy.transform.localPosition - _curEnemy.transform.localPosition).sqrMagnitude;
                        float value = 10;

                        if (distance < value)
                        {
                            list.Add(enemy);
                        }
                    }

                    // 对这些怪物造成伤害
                    for (int i = 0; i < list.Count; i++)
                    {
                        Enemy enemy = list[i];
                        // Enemies already dead are skipped, so they get neither damage nor an
                        // effect.
                        if (enemy.Die() == false)
                        {
                            // Skill damage is (strength + addStrengthNum) * 10 * physical1 through
                            // Crit and is applied separately to each listed enemy; strength 30
                            // plus 10 with physical1 1 gives 400 before Crit.
                            enemy.InjuredPhysical(this, Crit(physical2, ((strength + addStrengthNum) * 10) * physical1, physical3));
                            GameObject skill = _skillPool.Pop();
                            skill.SetActive(true);
                            skill.transform.position = enemy.header.position;
                            // The pool hands back the same objects repeatedly, so this check keeps
                            // _skillList free of duplicates.
                            if (_skillList.Contains(skill) == false)
                            {
                                _skillList.Add(skill);
                            }
                            // Each effect is returned to the pool one second later by RecycleEff.
                            StartCoroutine(RecycleEff(skill));
                        }
                    }
                }
                else
                {
                    // Below star level 3 the skill hits only the current target.
                    _curEnemy.InjuredPhysical(this, Crit(physical2, ((strength + addStrengthNum) * 10) * physical1, physical3));
                    GameObject skill = _skillPool.Pop();
                    skill.SetActive(true);
                    skill.transform.localPosition = _curEnemy.header.position;
                    if (_skillList.Contains(skill) == false)
                    {
                        _skillList.Add(skill);
                    }
                    StartCoroutine(RecycleEff(skill));
                }

                // The skill sound plays once per trigger, however many enemies were hit.
                AudioManager.PlayOne(skillClip);
            }
            else
            {
                _curEnemy.InjuredPhysical(this, Crit(physical2, attackNum * physical1, physical3));
            }
        }

        // 如果敌人死亡
        if (_curEnemy.Die() == true)
        {
            _curEnemy = null;
            return;
        }

        // 如果目标编剧
        float distance2 = (_curEnemy.transform.localPosition - _transform.localPosition).sqrMagnitude;
        float value2 = attackDistance * attackDistance;
        if (distance2 > value2)
        {
            _curEnemy = null;
            return;
        }
    }

    private bool TriggerEff()
    {
        // Integer Random.Range excludes its maximum and returns 0 to 99, so values 0 to 4 give a
        // 5% chance.
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            return true;
        }

        return false;
    }

    private IEnumerator RecycleEff(GameObject obj)
    {
        // The object is hidden before being pushed back, so pooled effects stay invisible until
        // the next Pop.
        yield return new WaitForSeconds(1);
        obj.SetActive(false);
        _skillPool.Push(obj);
    }

    public override void CalculateAttackSpeed(float num)
    {
        base.CalculateAttackSpeed(num);

        // 重新设置动画的攻击速度
        _animator.speed = 1 / attackSpeed;
    }

    public override void Sell()
    {
        // Destroys every effect this tower created, including inactive ones sitting in the pool.
        for (int i = 0; i < _skillList.Count; i++)
        {
            Destroy(_skillList[i]);
        }
    }

}
