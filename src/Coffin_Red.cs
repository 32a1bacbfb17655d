/*
 * Runs a tower figure that shoots pooled bullets at the first enemy it finds in range, and on a
 * cooldown dashes onto its target for a magic hit. Each frame, Update first advances the dash
 * skill, then aims and fires at the current target, then drops that target once it dies or leaves
 * range. The dash starts from the home position kept in _selfPos, which Start and Move record, and
 * the figure snaps back there when the dash ends. At level 3, KillEnemy adds an area magic blast
 * around the figure while a dash is under way.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coffin_Red : Figure
{
    /// <summary>
    /// The pool recycles bullet objects, and _bulletList records each distinct object the pool has
    /// handed out so that Sell can destroy all of them.
    /// </summary>
    Pool<GameObject> _pool1;
    List<GameObject> _bulletList;
    public GameObject bullet1;
    public GameObject skillEff1;
    public AudioClip skillClip1;

    /// <summary>
    /// The skill timer counts up by deltaTime; the skill fires once it reaches _skillCoolingTime
    /// scaled by cooling.
    /// </summary>
    float _skillCoolingTime;
    float _skillCurTime;
    /// <summary>
    /// True while the dash is under way; OneStarSkill moves the figure every frame while it is set.
    /// </summary>
    bool _skillState;
    Vector3 _skillPos;
    Vector3 _selfPos;
    Animator _animator;

    public override void Init()
    {
        _transform = transform;
        _pool1 = new Pool<GameObject>(bullet1, 0);
        _bulletList = new List<GameObject>();
        _skillCoolingTime = 15;
        // The timer starts at the full cooldown, so the skill is ready the first frame a target
        // exists.
        _skillCurTime = 15;
        _skillState = false;

        //计算
        strength = figure.strength;
        agrle = figure.agrle;
        intelligence = figure.intelligence;
        cooling = 1;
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

    /// <summary>
    /// Called at the top of every Update, so the dash moves one step per frame.
    /// </summary>
    public override void OneStarSkill()
    {
        _skillCurTime += Time.deltaTime;
        if (_skillCurTime >= _skillCoolingTime * cooling)
        {
            // With no target the method returns before resetting the timer, so the timer stays
            // past the threshold and the skill fires on the first frame a target appears.
            if (_curEnemy == null)
                return;
            _skillCurTime = 0;
            _skillState = true;
            _animator.SetBool("Skill", true);
            skillEff1.SetActive(true);
            AudioManager.PlayOne(skillClip1);
        }
        if (_skillState)
        {
            if (_curEnemy != null)
            {
                _skillPos = _curEnemy.transform.localPosition;
                // The figure moves 0.2 local units per frame. This is not scaled by deltaTime, so
                // dash speed depends on frame rate.
                Vector3 pos = Vector3.MoveTowards(transform.localPosition, _skillPos, .2f);
                gameObject.transform.localPosition = pos;
                // MoveTowards returns the target exactly once it is within one step, so this
                // equality marks arrival.
                if (gameObject.transform.localPosition == _skillPos)
                {
                    skillEff1.SetActive(false);
                    _animator.SetBool("Skill", false);
                    // Example with intelligence 20, addIntelligenceNum 0 and magic1 1: (20+0)*50*1
                    // = 1000 damage, multiplied by magic3 if the magic2 crit roll succeeds.
                    _curEnemy.InjuredMagic(this, Crit(magic2, (intelligence + addIntelligenceNum) * 50 * magic1, magic3));
                    _skillState = false;
                    // The figure snaps back to its recorded home position after the hit.
                    gameObject.transform.localPosition = _selfPos;
                }
            }
            else
            {
                // The target is gone, so the figure keeps moving toward the last recorded
                // _skillPos and ends the dash there without dealing damage.
                Vector3 pos = Vector3.MoveTowards(transform.localPosition, _skillPos, .2f);
                gameObject.transform.localPosition = pos;
                if (gameObject.transform.localPosition == _skillPos)
                {
                    _skillState = false;
                    skillEff1.SetActive(false);
                    _animator.SetBool("Skill", false);
                    gameObject.transform.localPosition = _selfPos;
                }
            }
        }
    }

    public override void ThreeStarSkill()
    {
    }

    public override void Activa()
    {
        activeGroup = true;
        // Activa and Dormancy add and subtract the same 0.3, so magic1 stays balanced only if the
        // two calls alternate.
        magic1 += .3f;
    }

    public override void Dormancy()
    {
        activeGroup = false;
        magic1 -= .3f;
    }

    public override void UpStar()
    {
        CalculateAttackSpeed(100);
        attackNum = CalculateAttackNum(figure);
    }
    /// <summary>
    /// Does something only at level 3 and only during a dash. It hits every wave enemy near the
    /// figure's current position.
    /// </summary>
    public override void KillEnemy()
    {
        if (lv != 3)
            return;

        if (_skillState)
        {
            List<Enemy> _enemyList = new List<Enemy>();
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
            {
                float distance = (EnemyManager.waveEnemys[i].transform.localPosition - _transform.localPosition).sqrMagnitude;
                float aDistance = 5f;
                // The squared distance is compared with 5, so the radius is about 2.24 units.
                // Example: an enemy 2 units away gives 4 < 5 and is hit.
                if (distance < aDistance)
                    _enemyList.Add(EnemyManager.waveEnemys[i]);
            }
            for (int i = 0; i < _enemyList.Count; i++)
            {
                // Double the dash multiplier: intelligence 20 with magic1 1 gives 2000 before
                // crit.
                _enemyList[i].InjuredMagic(this, Crit(magic2, (intelligence + addIntelligenceNum) * 100 * magic1, magic3));
            }
        }
    }

    public override void Move()
    {
        base.Move();
        // Refreshes home after the base Move so that later dashes return to the new spot.
        _selfPos = transform.localPosition;
    }

    void Awake()
    {
    }

    void Start()
    {
        // Idle look point 100 units behind along local z; the figure turns toward it when it has
        // no target.
        _idlePos = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 100);
        // _animator is first set here, not in Init, so OneStarSkill depends on Start having run.
        _animator = GetComponent<Animator>();
        _selfPos = transform.localPosition;
    }

    void Update()
    {
        OneStarSkill();

        _attackTime += Time.deltaTime;
        if (_curEnemy == null)
        {
            // Rotates 10% of the way toward the idle point each frame.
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
                    // The figure only acquires a target on this frame; attacking starts next
                    // frame, and _attackTime, which starts at 10, lets the first shot fire at
                    // once.
                    return;
                }
            }
            return;
        }

        transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_curEnemy.transform.localPosition - _transform.localPosition), .5f);
        if (_attackTime >= attackSpeed && !_curEnemy.Die())
        {
            _attackTime = 0;                        //重置攻击间隔
            GameObject bulletObject = _pool1.Pop();
            bulletObject.SetActive(true);
            Bullet bullet = bulletObject.GetComponent<Bullet>();
            // Damage is attackNum times physical1, multiplied by physical3 when the physical2 crit
            // roll succeeds.
            bullet.Init(this, _pool1, _curEnemy, attackPosTrans.position, Crit(physical2, attackNum * physical1, physical3));
            // The pool may return an object it handed out before, so the object is added only
            // once.
            if (!_bulletList.Contains(bulletObject))
                _bulletList.Add(bulletObject);
        }

        if (_curEnemy.Die())
        {
            _curEnemy = null;
            return;
        }

        float cDistance = (_curEnemy.transform.localPosition - _transform.localPosition).sqrMagnitude;
        float fDistance = attackDistance * attackDistance;
        // Both sides are squared, so this compares the true distance with attackDistance.
        if (cDistance > fDistance)
        {
            _curEnemy = null;
        }
    }

    public override void Sell()
    {
        for (int i = 0; i < _bulletList.Count; i++)
        {
            // Destroys every tracked bullet, whether it is in flight or back in the pool.
            Destroy(_bulletList[i]);
        }
    }
}
