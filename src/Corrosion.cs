/*
 * Runs a tower figure that fires pooled bullets at the first enemy in range and, on a 20-second
 * cooldown, pulses an EdPercent effect onto every enemy within 3 units. The effect's strength
 * (_edPercent) rises from 0.05 to 0.1 through ThreeStarSkill, and its duration (_edPercentTime)
 * goes from 1 to 2 while the group is active. Each frame, Update first runs the pulse check, then
 * aims and fires, then releases a target that has died or left range.
 */
using System.Collections.Generic;
using UnityEngine;

public class Corrosion : Figure
{
    Pool<GameObject> _pool1;
    List<GameObject> _bulletList;
    public GameObject bullet1;
    public ParticleSystem skill;
    public AudioClip skillClip;

    float _skillCoolingTime;
    float _skillCurTime;
    /// <summary>
    /// Passed as the second argument of EdPercent: 0.05 by default, 0.1 after ThreeStarSkill.
    /// </summary>
    float _edPercent;
    /// <summary>
    /// Passed as the first argument of EdPercent: 1 normally, 2 while the group is active.
    /// </summary>
    float _edPercentTime;

    public override void Init()
    {
        _transform = transform;

        _skillCoolingTime = 20;
        // Starts fully charged, so the first pulse fires as soon as a target exists.
        _skillCurTime = _skillCoolingTime;
        _edPercent = .05f;
        _edPercentTime = 1;

        _pool1 = new Pool<GameObject>(bullet1, 0);
        _bulletList = new List<GameObject>();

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
        items = new BackpackItem[3];

        //攻速
        CalculateAttackSpeed(100);
    }

    public override void OneStarSkill()
    {
        _skillCurTime += Time.deltaTime;
        // Example: with cooling 1 the pulse fires every 20 seconds; with cooling 0.5 it fires
        // every 10.
        if (_skillCurTime >= _skillCoolingTime * cooling)
        {
            // Returning before the reset keeps the pulse armed until a target appears.
            if (_curEnemy == null)
                return;
            _skillCurTime = 0;
            skill.Play();
            // Every wave enemy is checked, not just the current target. The radius is a fixed 3
            // units, independent of attackDistance.
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
            {
                Enemy enemy = EnemyManager.waveEnemys[i];
                float distance = (enemy.transform.localPosition - transform.localPosition).sqrMagnitude;                  //获取敌人距离
                // Compared against squared distance: an enemy 2.5 units away gives 6.25 < 9 and is
                // affected.
                float aDistance = 3f * 3f;
                if (distance < aDistance)
                {
                    enemy.EdPercent(_edPercentTime, _edPercent);
                }
            }
        }
    }

    public override void ThreeStarSkill()
    {
        // Nothing in this class resets this value, so a call here stays in effect.
        _edPercent = .1f;
    }

    public override void Activa()
    {
        activeGroup = true;
        // Dormancy restores the duration to 1. Unlike Coffin_Red, it sets the value rather than
        // adding to it, so repeated calls do not stack.
        _edPercentTime = 2;
    }

    public override void Dormancy()
    {
        activeGroup = false;
        _edPercentTime = 1;
    }

    public override void UpStar()
    {
        CalculateAttackSpeed(100);
        // Speed is recalculated first, and attack damage is then re-read from the current
        // attributes and bonuses.
        attackNum = CalculateAttackNum(figure);
    }

    public override void KillEnemy()
    {
    }

    void Awake()
    {
    }
    void Start()
    {
        // Idle facing point 100 units back along local z.
        _idlePos = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 100);
    }
    void Update()
    {
        OneStarSkill();

        _attackTime += Time.deltaTime;
        if (_curEnemy == null)
        {
            transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_idlePos - _transform.localPosition), .1f);
            if (EnemyManager.waveEnemys.Count == 0)
                return;
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
            {
                float distance = (EnemyManager.waveEnemys[i].transform.localPosition - _transform.localPosition).sqrMagnitude;
                float aDistance = attackDistance * attackDistance;
                if (distance < aDistance)
                {
                    _curEnemy = EnemyManager.waveEnemys[i];

                    // Returns right after acquiring a target; the first shot comes on the next
                    // frame.
                    return;
                }
            }
            return;
        }
        transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_curEnemy.transform.localPosition - _transform.localPosition), .5f);

        if (_attackTime >= attackSpeed && !_curEnemy.Die())
        {
            _attackTime = 0;                                                                                        //重置攻击间隔
            GameObject bulletObject = _pool1.Pop();
            bulletObject.SetActive(true);
            Bullet bullet = bulletObject.GetComponent<Bullet>();
            // Bullet damage is calculated now, at fire time, from attackNum, physical1 and the
            // physical2/physical3 crit roll.
            bullet.Init(this, _pool1, _curEnemy, attackPosTrans.position, Crit(physical2, attackNum * physical1, physical3));

            // The pool can hand back the same object, so duplicates are skipped.
            if (!_bulletList.Contains(bulletObject))
                _bulletList.Add(bulletObject);
        }

        if (_curEnemy.Die())
        {
            // Once the target dies it is released, and a new one is searched for on the next
            // frame.
            _curEnemy = null;
            return;
        }

        float cDistance = (_curEnemy.transform.localPosition - _transform.localPosition).sqrMagnitude;          //获取目标距离
        float fDistance = attackDistance * attackDistance;
        if (cDistance > fDistance)
        {
            // The target is dropped as soon as it is strictly farther than attackDistance.
            _curEnemy = null;
        }
    }

    public override void Sell()
    {
        // Every bullet this figure has created is destroyed, including those sitting in the pool.
        for (int i = 0; i < _bulletList.Count; i++)
        {
            Destroy(_bulletList[i]);
        }
    }
}
