/*
 * Runs a tower figure that fires pooled bullets at the first enemy in range, and each bullet
 * carries a SlowDown attack state. The slow's duration and percent are stored here and passed to
 * every bullet at fire time, so changes from ThreeStarSkill or from the group hooks apply to later
 * shots only. The figure has no timed skill: Update never calls OneStarSkill and goes straight to
 * targeting and firing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Frost : Figure
{
    Pool<GameObject> _pool1;
    List<GameObject> _bulletList;
    public GameObject bullet1;

    /// <summary>
    /// Passed as the percent for SlowDown: 0.9 normally, 0.75 while the group is active.
    /// </summary>
    float _slowDownPercent;
    /// <summary>
    /// Passed as the slow duration: 1 by default, 2 after ThreeStarSkill.
    /// </summary>
    float _slowDownTime;

    public override void Init()
    {
        _transform = transform;
        // The pool starts empty; objects are created or reused through Pop as needed.
        _pool1 = new Pool<GameObject>(bullet1, 0);
        _bulletList = new List<GameObject>();

        _slowDownPercent = .9f;
        _slowDownTime = 1;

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
    }

    public override void ThreeStarSkill()
    {
        // Nothing resets this in the class, so the longer slow persists afterwards.
        _slowDownTime = 2;
    }

    public override void Activa()
    {
        activeGroup = true;
        // Dormancy sets the value back to 0.9 directly, so repeated calls do not stack.
        _slowDownPercent = .75f;
    }

    public override void Dormancy()
    {
        activeGroup = false;
        _slowDownPercent = .9f;
    }

    public override void UpStar()
    {
        CalculateAttackSpeed(100);
        // Recomputes speed and damage from the current attributes and bonuses.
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
        // The timer keeps counting while there is no target, so a new target can be shot as soon
        // as it is acquired.
        _attackTime += Time.deltaTime;                                                  //计时

        if (_curEnemy == null)                                                          //如果没有玩家
        {
            transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_idlePos - _transform.localPosition), .1f);
            if (EnemyManager.waveEnemys.Count == 0)                                     //判断当前是否有敌人
                return;
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)                     //只要当前有敌人都可以
            {
                float distance = (EnemyManager.waveEnemys[i].transform.localPosition - _transform.localPosition).sqrMagnitude;       //获取敌人距离
                float aDistance = attackDistance * attackDistance;
                if (distance < aDistance)
                {
                    _curEnemy = EnemyManager.waveEnemys[i];                                                                               //当目标第一次被选中时
                    // Selecting a target ends this frame; firing waits until the next Update.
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
            GameObject bulletObject = _pool1.Pop();
            Bullet bullet = bulletObject.GetComponent<Bullet>();
            bulletObject.SetActive(true);
            // Damage is fixed when the bullet is fired: attackNum times physical1, multiplied by
            // physical3 on a physical2 crit.
            bullet.Init(this, _pool1, _curEnemy, attackPosTrans.position, Crit(physical2, attackNum * physical1, physical3));                                       //初始化子弹
            // This is called after Init, so the slow settings apply to this shot using the values
            // current at fire time.
            bullet.AttackState(AttackStateType.SlowDown, _slowDownTime, _slowDownPercent);                       //子弹特效

            // Duplicates are skipped because the pool can return the same object again.
            if (!_bulletList.Contains(bulletObject))
                _bulletList.Add(bulletObject);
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
            // Out-of-range targets are released, and the search runs again on the next frame.
            _curEnemy = null;
        }
    }

    public override void Sell()
    {
        for (int i = 0; i < _bulletList.Count; i++)
        {
            // Destroys every bullet this figure has used, whether in flight or pooled.
            Destroy(_bulletList[i]);
        }
    }
}
