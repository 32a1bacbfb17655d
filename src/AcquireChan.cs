/*
 * A tower figure that fires a skill projectile on its own timer and hits the first enemy in range
 * directly on a shorter timer. While its group bonus is active, it also adds 0.05 to magic2 on
 * every pushed figure within 2 units. Init must run before Start and Update, because it caches
 * _transform and the Animator that those use. _buffFigure records which figures received the
 * bonus, so Activa can take it back when they leave range and Dormancy can undo all of it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcquireChan : Figure
{
    private Animator _animator;

    // 技能转移到对方身上
    private float _skillCoolingTime;
    private float _skillCurTime;
    /// <summary>
    /// Figures that currently hold this tower's +0.05 magic2 bonus; being in this list is the only
    /// thing that stops the bonus from being added or removed twice.
    /// </summary>
    private List<Figure> _buffFigure;

    public GameObject skill1;

    public AudioClip skillClip;

    public override void Init()
    {
        _transform = transform;

        // Starting _skillCurTime at the full 18 seconds lets the skill fire on the first frame a
        // target exists, instead of after a whole cooldown.
        _skillCoolingTime = 18;
        _skillCurTime = 18;
        _buffFigure = new List<Figure>();

        _animator = GetComponent<Animator>();
        strength = figure.strength;
        agrle = figure.agrle;
        intelligence = figure.intelligence;
        attackNum = CalculateAttackNum(figure);
        attackSpeed = 1;
        cooling = 1;
        activeGroup = false;
        items = new BackpackItem[4];

        CalculateAttackSpeed(100);
    }

    public override void OneStarSkill()
    {
        _skillCurTime += Time.deltaTime;
        // The cooldown is scaled by cooling: at cooling 1 the skill fires every 18 seconds, at 0.5
        // every 9.
        if (_skillCurTime >= _skillCoolingTime * cooling)
        {
            // Without a target the timer keeps its accumulated value, so the skill fires as soon
            // as a target is found.
            if (_curEnemy == null)
            {
                return;
            }

            _skillCurTime = 0;
            GameObject purplePythonBullet = Instantiate(skill1);
            // Skill damage is (intelligence + addIntelligenceNum) * 10 * magic1, passed through
            // Crit with magic2 and magic3; for example, intelligence 20, bonus 5 and magic1 1 give
            // 250 before Crit.
            purplePythonBullet.GetComponent<HeartAttack>().Init(this, _curEnemy, attackPosTrans.position, Crit(magic2, (intelligence + addIntelligenceNum) * 10 * magic1, magic3));
            AudioManager.PlayOne(skillClip);
        }
    }

    public override void ThreeStarSkill()
    {
        
    }

    public override void Activa()
    {
        activeGroup = true;

        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            Figure f = GameData.pushFigures[i];
            // Squared distance is compared with 2*2 = 4, which gives a 2 unit radius without a
            // square root.
            float distance = (f.transform.localPosition - _transform.localPosition).sqrMagnitude;
            float value = (2 * 2);

            if (distance < value)
            {
                // A figure already in range keeps its single bonus; without this check the +0.05
                // would stack each time Activa runs.
                if (_buffFigure.Contains(f) == false)
                {
                    GameData.pushFigures[i].magic2 += 0.05f;
                    _buffFigure.Add(GameData.pushFigures[i]);
                }
            }
            else
            {
                // Only figures that actually received the bonus lose it when they move out of
                // range.
                if (_buffFigure.Contains(f) == true)
                {
                    GameData.pushFigures[i].magic2 -= 0.05f;
                    _buffFigure.Remove(f);
                }
            }
        }
    }

    public override void Dormancy()
    {
        activeGroup = false;
        // Removal goes through _buffFigure rather than pushFigures, so a figure that left the
        // pushed list after being buffed still has its bonus taken back.
        for (int i = 0; i < _buffFigure.Count; i++)
        {
            _buffFigure[i].magic2 -= 0.05f;
        }
        _buffFigure.Clear();
    }

    public override void UpStar()
    {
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
        // The idle facing point is 100 units back along local z; the tower turns toward it
        // whenever it has no target.
        _idlePos = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 100);
    }

    // Update is called once per frame
    private void Update()
    {
        // The skill timer advances before targeting, so it keeps counting on frames that return
        // early.
        OneStarSkill();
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

            // The first enemy in list order within attackDistance is taken, not the nearest one.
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

        // Tracking a target uses a 0.5 blend per frame, which turns faster than the 0.1 idle turn.
        transform.localRotation = Quaternion.Slerp(_transform.rotation, Quaternion.LookRotation(_curEnemy.transform.localPosition - _transform.localPosition), 0.5f);

        // 攻击冷却
        if (_attackTime >= attackSpeed && !_curEnemy.Die())
        {
            _attackTime = 0;
            _animator.SetTrigger("Attack");
            // Normal attacks deal attackNum * physical1 through Crit immediately; no projectile is
            // spawned for them.
            _curEnemy.InjuredPhysical(this, Crit(physical2, attackNum * physical1, physical3));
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
        // Clearing a target that moved out of range makes the next frame search the wave again.
        if (distance2 > value2)
        {
            _curEnemy = null;
            return;
        }
    }

    public override void CalculateAttackSpeed(float num)
    {
        // The base call updates attackSpeed first; the animator speed is then set to its inverse,
        // so an interval of 0.5 plays the animation at speed 2.
        base.CalculateAttackSpeed(num);

        // 重新设置动画的攻击速度
        _animator.speed = 1 / attackSpeed;
    }

    public override void Buff()
    {
        // Activa is re-run only while the group is active, which refreshes which nearby figures
        // hold the bonus.
        if (activeGroup == true)
        {
            Activa();
        }
    }

}
