/*
 * A tower figure that fires pooled Bullet projectiles at the first enemy in range; its skills only
 * change magic stats. Init applies the one-star bonus once, which is +0.05 magic2 on itself.
 * ThreeStarSkill adds 0.5 magic3 to itself and to the first pushed figure whose figure.figureID is
 * 7. The group bonus adds 0.3 to its own magic1 and gives that figure +0.05 magic2, plus +0.5
 * magic3 at star level 3; Dormancy subtracts the same amounts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Coffin_Black : Figure
{
    private Pool<GameObject> _pool1;
    private List<GameObject> _bulletList;

    public GameObject bullet1;

    public override void Init()
    {
        _transform = transform;
        _pool1 = new Pool<GameObject>(bullet1, 0);
        _bulletList = new List<GameObject>();

        strength = figure.strength;
        agrle = figure.agrle;
        intelligence = figure.intelligence;
        attackNum = CalculateAttackNum(figure);
        attackSpeed = 1;
        cooling = 1;
        activeGroup = false;
        items = new BackpackItem[4];

        // OneStarSkill is a one-time stat change applied here, not a per-frame skill; each further
        // call would add another 0.05.
        OneStarSkill();
        CalculateAttackSpeed(100);
    }

    public override void OneStarSkill()
    {
        magic2 += 0.05f;
    }

    public override void ThreeStarSkill()
    {
        magic3 += 0.5f;
        // The loop returns on the first match, so at most one other figure changes; with no ID 7
        // figure pushed, only this tower's magic3 rises.
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == 7)
            {
                GameData.pushFigures[i].magic3 += 0.5f;
                return;
            }
        }
    }

    public override void Activa()
    {
        activeGroup = true;
        magic1 += 0.3f;
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == 7)
            {
                GameData.pushFigures[i].magic2 += 0.05f;
                // Dormancy checks lv again, so the magic3 it removes matches what was added only
                // if lv is the same at both calls.
                if (lv == 3)
                {
                    GameData.pushFigures[i].magic3 += 0.5f;
                }
                return;
            }
        }
    }

    public override void Dormancy()
    {
        activeGroup = false;
        // Subtracts exactly what Activa added, so the two have to be called in pairs.
        magic1 -= 0.3f;
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == 7)
            {
                GameData.pushFigures[i].magic2 -= 0.05f;
                if (lv == 3)
                {
                    GameData.pushFigures[i].magic3 -= 0.5f;
                }
                return;
            }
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
        // The idle facing point is 100 units back along local z and is used when there is no
        // target.
        _idlePos = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 100);
    }

    // Update is called once per frame
    private void Update()
    {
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
            // The pool is handed to Bullet.Init along with the target, the spawn point and the
            // Crit-adjusted attackNum * physical1 damage.
            GameObject bullet = _pool1.Pop();
            bullet.SetActive(true);
            bullet.GetComponent<Bullet>().Init(this, _pool1, _curEnemy, attackPosTrans.position, Crit(physical2, attackNum * physical1, physical3));
            if (_bulletList.Contains(bullet) == false)
            {
                _bulletList.Add(bullet);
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

    public override void Sell()
    {
        // Destroys every bullet this tower created, including pooled inactive ones.
        for (int i = 0; i < _bulletList.Count; i++)
        {
            Destroy(_bulletList[i]);
        }
    }

}
