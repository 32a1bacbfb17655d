/*
 * The base for enemies. It holds hp, rewards, speed and the physical and magic divisors, and turns
 * hits into damage, death, rewards and corpse removal. Damage is num * _edPercent divided by
 * physical or magic, so halo scripts that write those fields change how hard hits land. _die
 * ensures that rewards, KillEnemy and the corpse coroutine happen once per life. Subclass Init
 * methods reset route, alive state, corpse time and pool key for each spawn.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    // 动画组件
    protected Animator _anima;
    // 导航组件
    protected EnemyNav _nav;

    // 是否死亡
    protected bool _die;
    // 对象池里的Key，如果为空则是一般删除
    protected string _poolKey;
    // 死亡后尸体保留时长
    protected float _matterTime;

    // 禁锢中
    protected float _edPercent;

    // 减速协程
    protected Coroutine _slowDown;
    // 禁锢协程
    protected Coroutine _ed;

    public string enemyName;

    public Transform header;
    public Transform body;

    [HideInInspector]
    public float fixedSpeed;
    [HideInInspector]
    public float curSpeed;

    [HideInInspector]
    public float hp;
    [HideInInspector]
    public int coin;
    [HideInInspector]
    public int wood;
    [HideInInspector]
    public int population;

    [HideInInspector]
    public float physical;
    [HideInInspector]
    public float magic;


    void Awake()
    {
        _anima = GetComponent<Animator>();
        _nav = GetComponent<EnemyNav>();

        // 1 is the neutral multiplier; EdPercent raises it for a while and EdCoroutine restores
        // it.
        _edPercent = 1;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void Init()
    {

    }

    public void InjuredPhysical(Figure figure, float num)
    {
        // Example: num 100, _edPercent 1.2 after EdPercent with 0.2, physical 2 gives 60 damage.
        float value = num * _edPercent / physical;
        hp -= value;
        UINums.Physical(header.position, value);
        UILeft.UpdateHarm(figure, value);

        if (hp <= 0)
        {
            // Later hits on an enemy that is already dead still lower hp and show numbers, but
            // stop here before any reward.
            if (_die == true)
            {
                return;
            }

            _anima.SetBool("die", true);
            _nav.enabled = false;
            _die = true;
            // The figure whose hit took hp to 0 or below gets the kill credit.
            figure.KillEnemy();
            // Removal takes the enemy out of tower and halo searches; the count shown is the list
            // size after removal.
            EnemyManager.waveEnemys.Remove(this);
            UIUp.EnemyCount(EnemyManager.waveEnemys.Count, 100);

            // 获取资源
            UIResources.CalCoin(coin);
            UIResources.CalWood(wood);
            UIResources.CalPopulation(population);

            // Started by name, so the string has to match the MatterCoroutine method name.
            StartCoroutine("MatterCoroutine");
        }
    }

    public void InjuredMagic(Figure figure, float num)
    {
        // Same formula as the physical path, but divided by magic; magic 0.5 doubles the damage.
        float value = num * _edPercent / magic;
        hp -= value;
        UINums.Magic(header.position, value);
        UILeft.UpdateHarm(figure, value);

        if (hp <= 0)
        {
            if (_die == true)
            {
                return;
            }

            _anima.SetBool("die", true);
            _nav.enabled = false;
            _die = true;

            figure.KillEnemy();
            EnemyManager.waveEnemys.Remove(this);
            UIUp.EnemyCount(EnemyManager.waveEnemys.Count, 100);

            // 获取资源
            UIResources.CalCoin(coin);
            UIResources.CalWood(wood);
            UIResources.CalPopulation(population);

            StartCoroutine("MatterCoroutine");
        }
    }

    public void SlowDown(float percent)
    {
        // Stays in effect until another speed call; percent 0.5 with fixedSpeed 4 gives 2.
        curSpeed = fixedSpeed * percent;
        _nav.SetSpeed(curSpeed);
    }

    public void SlowDownTime(float time, float percent)
    {
        curSpeed = fixedSpeed * percent;
        _nav.SetSpeed(curSpeed);

        // Stopping the running slow first makes the latest duration the only one, so an older
        // timer cannot restore speed early.
        if (_slowDown != null)
        {
            StopCoroutine(_slowDown);
        }
        _slowDown = StartCoroutine(SlowDownCoroutine(time, percent));
    }

    public void EdPercent(float time, float percent)
    {
        // percent is added to a base of 1: 0.3 makes each hit 1.3 times as strong for time
        // seconds, and a new call replaces the old timer.
        _edPercent = 1 + percent;

        if (_ed != null)
        {
            StopCoroutine(_ed);
        }
        _ed = StartCoroutine(EdCoroutine(time));
    }

    public bool Die()
    {
        return _die;
    }

    // 尸体消失协程
    IEnumerator MatterCoroutine()
    {
        yield return new WaitForSeconds(_matterTime);

        // Pooled enemy types set _poolKey in their Init and are returned deactivated to that pool;
        // all others are destroyed.
        if (_poolKey != null)
        {
            gameObject.SetActive(false);
            EnemyManager.enemyTypesPool[_poolKey].Push(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // 减速协程
    IEnumerator SlowDownCoroutine(float time, float percent)
    {
        curSpeed = fixedSpeed * percent;

        yield return new WaitForSeconds(time);

        // 恢复之前的速度
        curSpeed = fixedSpeed;
        // Restores fixedSpeed whatever percent was used, including a permanent SlowDown set before
        // this timer ran out.
        _nav.SetSpeed(curSpeed);
    }

    // 禁锢协程
    IEnumerator EdCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        // The damage multiplier returns to neutral once the duration ends.
        _edPercent = 1;
    }

}
