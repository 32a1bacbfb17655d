/*
 * Runs a melee tower figure that strikes its target directly with an Attack animation. On a
 * 20-second cooldown it spawns a fresh skill1 instance whose Retron component receives the target
 * position, agility-based damage, a ratio and the group flag. ThreeStarSkill lowers that ratio,
 * while Activa and Dormancy only toggle activeGroup, which the next spawned Retron receives. The
 * CalculateAttackSpeed override keeps animator speed equal to the inverse of the attack interval.
 */
using UnityEngine;

public class Insect : Figure
{
    Animator _animator;
    public GameObject skill1;
    public AudioClip skillClip;

    float _skillCoolingTime;
    float _skillCurTime;
    /// <summary>
    /// Passed to Retron.Init: 0.8 by default, 0.7 after ThreeStarSkill.
    /// </summary>
    float _ratio;

    public override void Init()
    {
        _transform = transform;

        _skillCoolingTime = 20;
        _skillCurTime = _skillCoolingTime;
        _ratio = 0.8f;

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
        items = new BackpackItem[4];

        //攻速
        CalculateAttackSpeed(100);
    }

    public override void OneStarSkill()
    {
        _skillCurTime += Time.deltaTime;
        if (_skillCurTime >= _skillCoolingTime * cooling)
        {
            // No target means no cast; the timer stays armed until one appears.
            if (_curEnemy == null)
                return;
            _skillCurTime = 0;
            // Each cast creates a new object rather than reusing a pooled one.
            GameObject sObject = Instantiate(skill1);
            Retron retron = sObject.GetComponent<Retron>();
            // Example: agrle 30, addAgrleNum 0 and physical1 1 give 300 damage, multiplied by
            // physical3 on a physical2 crit. The position is the target's position at cast time.
            retron.Init(this, _curEnemy.transform.localPosition, Crit(physical2, (agrle + addAgrleNum) * 10 * physical1, physical3), _ratio,activeGroup);
            AudioManager.PlayOne(skillClip);
        }
    }

    public override void ThreeStarSkill()
    {
        _ratio = .7f;
    }

    public override void Activa()
    {
        // Only the flag changes; it takes effect through the next Retron.Init call.
        activeGroup = true;
    }

    public override void Dormancy()
    {
        activeGroup = false;
    }

    public override void UpStar()
    {
        CalculateAttackSpeed(100);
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
                    // Acquires the first in-range enemy in list order; attacks begin next frame.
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
            _animator.SetTrigger("Attack");
            // Damage is applied immediately, with no projectile.
            _curEnemy.InjuredPhysical(this, Crit(physical2, attackNum * physical1, physical3));
        }

        if (_curEnemy.Die())
        {
            _curEnemy = null;
            return;
        }

        float cDistance = (_curEnemy.transform.localPosition - _transform.localPosition).sqrMagnitude;
        float fDistance = attackDistance * attackDistance;
        if (cDistance > fDistance)
        {
            // The target is released once strictly beyond attackDistance.
            _curEnemy = null;
        }
    }

    public override void CalculateAttackSpeed(float num)
    {
        base.CalculateAttackSpeed(num);
        // Example: interval 0.5 s gives animator speed 2, so a one-second clip plays once per
        // attack.
        _animator.speed = 1f / attackSpeed;
    }

    /// <summary>
    /// Overridden as empty, so Move's Buff pass has no effect on this figure.
    /// </summary>
    public override void Buff()
    {

    }

}
