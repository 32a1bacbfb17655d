/*
 * Runs a melee tower figure that hits its target directly and plays an Attack trigger, with
 * animator speed tied to the attack interval. On a 15-second cooldown the skill turns on an effect
 * for 5 seconds. During that time each hit deals strength-based damage multiplied by _skillNum,
 * and _skillNum grows with kills at level 3. The StopSkill coroutine ends the window and resets
 * the multiplier. The attack speed base is fixed by activeGroup (200 when active, 100 otherwise)
 * rather than by the value callers pass in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrabMonster : Figure
{
    Animator _animator;

    public GameObject skillEff;
    public AudioClip skillClip;
    float _skillCoolingTime;
    float _skillCurTime;
    bool _skillState;
    /// <summary>
    /// Skill damage multiplier: starts at 1, gains 0.1 per kill at level 3, is capped at 1.5, and
    /// returns to 1 when the skill ends.
    /// </summary>
    float _skillNum;

    public override void Init()
    {
        _transform = transform;

        _skillCoolingTime = 15;
        _skillCurTime = _skillCoolingTime;
        _skillState = false;
        _skillNum = 1;

        //动画
        _animator = GetComponent<Animator>();

        //计算
        strength = figure.strength;
        agrle = figure.agrle;
        intelligence = figure.intelligence;
        attackNum = CalculateAttackNum(figure);
        attackSpeed = 1;

        //加成
        cooling = 1;

        //组合
        activeGroup = false;

        //背包
        items = new BackpackItem[6];

        //攻速
        CalculateAttackSpeed(100);
    }
    public override void OneStarSkill()
    {
        _skillCurTime += Time.deltaTime;
        // With cooling 1 the skill triggers every 15 seconds, but only if a target exists;
        // otherwise the timer stays armed.
        if (_skillCurTime >= _skillCoolingTime * cooling)
        {
            if (_curEnemy == null)
                return;
            _skillCurTime = 0;
            _skillState = true;
            skillEff.SetActive(true);
            // The coroutine ends the skill after 5 seconds. If the cooldown were shorter than 5
            // seconds, a second coroutine could start while the first is still running.
            StartCoroutine(StopSkill());
            AudioManager.PlayOne(skillClip);
        }
    }
    public override void ThreeStarSkill()
    {
    }

    public override void Activa()
    {
        activeGroup = true;
        // activeGroup is set first because the override reads the flag to choose 200, not the
        // argument.
        CalculateAttackSpeed(200);
        Debug.Log(attackSpeed);
    }

    public override void Dormancy()
    {
        activeGroup = false;
        CalculateAttackSpeed(100);
    }

    public override void UpStar()
    {
        attackNum = CalculateAttackNum(figure);
    }

    public override void KillEnemy()
    {
        // Example: three kills at level 3 raise the multiplier from 1 to 1.3; six or more kills
        // are held at 1.5.
        if (lv == 3)
        {
            _skillNum += .1f;
            if (_skillNum > 1.5f)
                _skillNum = 1.5f;
        }
    }
    void Awake()
    {
    }

    void Start()
    {
        _idlePos = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 100);
    }

    void Update()
    {
        OneStarSkill();

        _attackTime += Time.deltaTime;                                                  //计时

        if (_curEnemy == null)                                                          //如果没有玩家
        {
            // Idle facing point 100 units back along local z.
            transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_idlePos - _transform.localPosition), .1f);
            if (EnemyManager.waveEnemys.Count == 0)                                     //判断当前是否有敌人
                return;
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)                     //只要当前有敌人都可以
            {
                float distance = (EnemyManager.waveEnemys[i].transform.localPosition - _transform.localPosition).sqrMagnitude;
                float aDistance = attackDistance * attackDistance;
                if (distance < aDistance)
                {
                    _curEnemy = EnemyManager.waveEnemys[i];
                    // Acquires the first in-range enemy in list order; no attack happens on this
                    // frame.
                    return;
                }
            }
            return;
        }

        //塔看着玩家
        transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_curEnemy.transform.localPosition - _transform.localPosition), .5f);

        if (_attackTime >= attackSpeed && !_curEnemy.Die())
        {
            _attackTime = 0;
            // Each attack fires the animation trigger; the override below scales animator speed so
            // the animation keeps pace with the interval.
            _animator.SetTrigger("Attack");
            float num = 0;
            if (!_skillState)
                num = Crit(physical2, attackNum * physical1, physical3);
            else
                num = Crit(physical2, (strength + addStrengthNum) * 10 * _skillNum * physical1, physical3);
            // Damage is applied at once, with no projectile.
            _curEnemy.InjuredPhysical(this, num);
        }

        if (_curEnemy.Die())                                                            //判断目标是否死亡
        {
            _curEnemy = null;
            return;
        }


        float cDistance = (_curEnemy.transform.localPosition - _transform.localPosition).sqrMagnitude;      //获取目标距离
        float fDistance = attackDistance * attackDistance;                              //获取塔的攻击距离
        if (cDistance > fDistance)
        {
            // Leaving range clears the target, so next frame a new search runs.
            _curEnemy = null;
        }
    }

    /// <summary>
    /// The num argument is ignored; the base becomes 200 or 100 from activeGroup. Example: agrle 50
    /// and active group give 5+200 = 205, an interval of about 0.49 s, and animator speed about
    /// 2.05.
    /// </summary>
    public override void CalculateAttackSpeed(float num)
    {
        if (activeGroup)
            base.CalculateAttackSpeed(200);
        else
            base.CalculateAttackSpeed(100);
        _animator.speed = 1f / attackSpeed;
    }

    /// <summary>
    /// Overridden as empty, so Move's Buff pass does nothing for this figure.
    /// </summary>
    public override void Buff()
    {
    }
    IEnumerator StopSkill()
    {
        // Real-time-scaled wait, so the skill lasts 5 seconds of scaled game time.
        yield return new WaitForSeconds(5);
        _skillState = false;
        _skillNum = 1;
        skillEff.SetActive(false);
    }
}
