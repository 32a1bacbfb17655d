/*
 * Runs the timed wave loop. A countdown coroutine ticks once per second, then starts a spawn
 * coroutine that places one enemy per second. When spawning ends, that coroutine advances the wave
 * and starts the next countdown, so one recursive chain of coroutines drives the whole game.
 * Health scales with the wave number and with a compounding multiplier. The enemy type rotates
 * after each boss wave. Enemies come from EnemyManager's pools and are tracked in
 * EnemyManager.waveEnemys, and the game ends once that list passes the cap. Every static entry
 * point goes through _instance, so Awake must run before any of them is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckpointManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static methods below dereference it, so calling them before Awake runs
    /// throws.
    /// </summary>
    private static CheckpointManager _instance;

    /// <summary>
    /// The spawn loop compares this with EnemyManager.waveEnemys.Count after each add. With the
    /// default 100, adding the 101st enemy ends the game.
    /// </summary>
    private int _enemyCountMax;    // 挑战怪数量限制
    private int _wave;
    private int _waveTime;
    /// <summary>
    /// Compounding health multiplier that is never reset. It is multiplied by 1.2 on waves
    /// divisible by 5 but not 10, and by 1.4 on waves divisible by 10 but not 20. For example, it
    /// is 1.2 after wave 5, 1.68 after wave 10 and 2.016 after wave 15.
    /// </summary>
    private float _enemyRatio;          // 血量增幅系数
    private string[] _enemyKeys;
    /// <summary>
    /// Index into _enemyKeys for the current enemy type; it only ever cycles 0, 1, 2, 3, 0.
    /// </summary>
    private int _enemyKeyIndex;

    private void Awake()
    {
        _instance = this;

        _wave = 1;
        _enemyRatio = 1;
        _enemyCountMax = 100;
        _enemyKeys = new string[] { "Rabbit", "Bat", "Ghost", "Slime" };
        _enemyKeyIndex = 0;
        _waveTime = 10;

    }

    private void Start()
    {
        // Shows wave 1 and an empty field before any countdown starts.
        UIUp.Wave(_wave);                       // 当前波数
        UIUp.EnemyCount(0, _enemyCountMax);     // 当前在场怪物数量
    }

    private void Update()
    {
    }

    /// <summary>
    /// 开始游戏并生成小怪
    /// </summary>
    public static void StartGame()
    {
        // 开始倒计时
        _instance.StartCoroutine(_instance.GameCountdown(false, _instance._wave, _instance._waveTime));
    }

    /// <summary>
    /// 当前波数
    /// </summary>
    /// <returns></returns>
    public static int GetWave()
    {
        return _instance._wave;
    }

    /// <summary>
    /// 跳过倒计时，直接进入下一波
    /// </summary>
    public static void Skip()
    {
        // Advances the wave and spawns it at once with a zero countdown and skip set to true. A
        // chain started with skip never advances the wave when it finishes. The chain that was
        // already running keeps its own captured wave number and still increments _wave and starts
        // a countdown when its own spawning ends.
        _instance._wave++;

        UIUp.Wave(_instance._wave);

        _instance.StartCoroutine(_instance.GameCountdown(true, _instance._wave, 0));
    }

    /// <summary>
    /// 游戏倒计时
    /// </summary>
    /// <param name="time">倒计时时间</param>
    /// <returns></returns>
    private IEnumerator GameCountdown(bool skip, int wave, int time)
    {
        // Called on every tick, including the final 0, so the display counts down to zero.
        UIUp.Time(time);

        // Each nonzero tick waits one second and restarts with time - 1. For example, a time of 10
        // shows 10 down to 1 and spawns after ten seconds.
        if (time == 0)
        {
            // The order of the tests matters: 20 is checked before 10 and 5, so waves 20, 40 and
            // so on take this branch and leave _enemyRatio unchanged.
            if (wave % 20 == 0)
            {
                // 特殊BOSS

                string[] key = new string[] { "BullKing", "Monster", "CrabMonsterEnemy" };
                // The int overload of Random.Range excludes its maximum, so this picks index 0, 1
                // or 2.
                int keyIndex = Random.Range(0, key.Length);

                // Health is wave × 300 × ratio; at wave 20 with a ratio of 2.016 that is 12096.
                // Coin and wood are 0, population is 1 and speed is 2.
                CreateBossEnemy(key[keyIndex], wave * 300 * _enemyRatio, 0, 0, 1, 2);

                // Moves to the next enemy type for the following waves; index 3 wraps back to 0.
                _enemyKeyIndex = _enemyKeys.Length - 1 > _enemyKeyIndex ? _enemyKeyIndex + 1 : 0;

                // This branch spawns a single foe and does not wait. Unless the wave was skipped
                // to, it advances the wave and starts a 30-second countdown right away.
                if (skip)
                {
                    yield break;
                }
                _wave++;
                _waveTime = 30;

                UIUp.Wave(_wave);
                StartCoroutine(GameCountdown(false, _wave, _waveTime));
            }
            else if (wave % 10 == 0)
            {
                // The multiplier is updated before the hint is shown and before GetWaveEnemy reads
                // it, so the displayed health matches what the boss actually gets.
                _enemyRatio *= 1.4f;    // 血量系数膨胀
                // The type advances before spawning, so the wave-10 boss uses index 1 ("Bat"), not
                // the "Rabbit" type of waves 1–9.
                _enemyKeyIndex = _enemyKeys.Length - 1 > _enemyKeyIndex ? _enemyKeyIndex + 1 : 0;   // 生成巡回递增

                // For example, wave 10 with a ratio of 1.68 gives 10 × 234 × 1.68 = 3931.2, which
                // is shown as "3931".
                UIHint.Show3($"BOSS 血量：{(wave * 234 * _enemyRatio).ToString("F0")}\n");

                StartCoroutine(CreateEnemy(skip, wave, _enemyKeys[_enemyKeyIndex], 1));//生成大怪
            }
            else if (wave % 5 == 0)
            {
                _enemyRatio *= 1.2f;    // 血量系数膨胀

                UIHint.Show3($"精英 血量：{(wave * 66 * _enemyRatio).ToString("F0")}\n");

                // Ten elites at one per second; for example, wave 5 with a ratio of 1.2 gives 5 ×
                // 66 × 1.2 = 396 health each.
                StartCoroutine(CreateEnemy(skip, wave, _enemyKeys[_enemyKeyIndex], 10));//生成精英怪
            }
            else
            {
                // Wave 1 with a ratio of 1 gives 30 + 1 × 18 × 1 = 48.
                UIHint.Show3($"小怪 血量：{(30 + wave * 18 * _enemyRatio).ToString("F0")}\n");

                // Fifty minions at one per second, so a normal wave takes about 50 seconds to
                // place before the next countdown begins.
                StartCoroutine(CreateEnemy(skip, wave, _enemyKeys[_enemyKeyIndex], 50));//生成小怪
            }
        }
        else
        {
            // Each tick starts a fresh coroutine instead of looping, so StopAllCoroutines is what
            // ends the whole chain.
            yield return new WaitForSeconds(1);
            StartCoroutine(GameCountdown(skip, wave, time - 1));
        }
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    /// <param name="wave">当前波数</param>
    /// <param name="enemyKey">怪物key</param>
    /// <param name="num">生成数量</param>
    /// <returns></returns>
    private IEnumerator CreateEnemy(bool skip, int wave, string enemyKey, int num)
    {
        // num counts the enemies still to place; reaching 0 ends this spawn chain.
        if (num == 0)
        {
            // Only a chain started without skip continues the game by advancing the wave and
            // starting a 10-second countdown.
            if (!skip)
            {
                _wave++;
                _waveTime = 10;

                UIUp.Wave(_wave);
                StartCoroutine(GameCountdown(false, _wave, _waveTime));
            }
        }
        else
        {
            Enemy enemy = GetWaveEnemy(enemyKey, wave);

            EnemyManager.waveEnemys.Add(enemy);

            UIUp.EnemyCount(EnemyManager.waveEnemys.Count, _enemyCountMax);

            // The count is checked after the add, so the enemy that pushes the count past the cap
            // is still placed before the game ends.
            if (EnemyManager.waveEnemys.Count > _enemyCountMax)
            {
                // Stops every countdown and spawn chain on this component, including chains
                // started by Skip.
                StopAllCoroutines();

                // Only the tracking list is emptied; the enemy objects themselves are not
                // deactivated or returned here.
                EnemyManager.waveEnemys.Clear();

                UIManager.Enable("GameOver");
            }
            else
            {
                yield return new WaitForSeconds(1);
                StartCoroutine(CreateEnemy(skip, wave, enemyKey, num - 1));
            }
        }
    }

    /// <summary>
    /// 按波数生成怪物
    /// </summary>
    /// <param name="enemyKey">怪物key</param>
    /// <param name="wave">当前波数</param>
    private Enemy GetWaveEnemy(string enemyKey, int wave)
    {
        Enemy enemy;

        // Uses the same modulus tests and health formulas as GameCountdown's hints, so each hint
        // matches the health assigned here.
        if (wave % 10 == 0)
        {
            // The Dictionary indexer throws KeyNotFoundException if EnemyManager has not yet
            // loaded a prefab with this name.
            enemy = EnemyManager.enemyTypesPool[enemyKey].Pop().GetComponent<Enemy>();
            enemy.gameObject.SetActive(true);
            // Every enemy starts at the world origin.
            enemy.transform.position = Vector3.zero;
            enemy.hp = wave * 234 * _enemyRatio;
            // Wave 10 gives 500 coin and 200 wood.
            enemy.coin = wave * 50;
            enemy.wood = wave * 20;
            enemy.fixedSpeed = 0.8f;
            enemy.physical = 1;
            enemy.magic = 1;
            enemy.transform.localScale = new Vector3(5, 5, 5);
            // Init runs only after all stats and the scale are set.
            enemy.Init();
        }
        else if (wave % 5 == 0)
        {
            enemy = EnemyManager.enemyTypesPool[enemyKey].Pop().GetComponent<Enemy>();
            enemy.gameObject.SetActive(true);
            enemy.transform.position = Vector3.zero;
            enemy.hp = wave * 66 * _enemyRatio;
            enemy.coin = wave * 5;
            enemy.wood = wave * 2;
            enemy.fixedSpeed = 3;
            enemy.physical = 1;
            enemy.magic = 1;
            enemy.transform.localScale = new Vector3(3, 3, 3);
            enemy.Init();
        }
        else
        {
            enemy = EnemyManager.enemyTypesPool[enemyKey].Pop().GetComponent<Enemy>();
            enemy.gameObject.SetActive(true);
            enemy.transform.position = Vector3.zero;
            enemy.hp = 30 + wave * 18 * _enemyRatio;
            // Integer division: wave 3 gives 3 + 1 = 4, and wave 7 gives 7 + 3 = 10.
            enemy.coin = (wave + wave / 2);
            enemy.wood = 0;
            enemy.fixedSpeed = 1;
            enemy.physical = 1;
            enemy.magic = 1;
            enemy.transform.localScale = Vector3.one;
            enemy.Init();
        }

        return enemy;
    }

    /// <summary>
    /// 场怪的最大数量
    /// </summary>
    /// <returns></returns>
    public static int GetEnemyCountMax()
    {
        return _instance._enemyCountMax;
    }

    /// <summary>
    /// 生成单个左游戏默认怪物库中的怪，但是他的属性值可以别修改
    /// </summary>
    /// <param name="key"></param>
    /// <param name="hp"></param>
    /// <param name="coin"></param>
    /// <param name="wood"></param>
    /// <param name="population"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public static Enemy CreateOneEnemy(string key, float hp, int coin, int wood, int population, float speed)
    {
        // Caller-supplied stats. The scale is not set here, and unlike CreateEnemy this method
        // adds to waveEnemys without comparing against the cap.
        Enemy enemy = EnemyManager.enemyTypesPool[key].Pop().GetComponent<Enemy>();
        enemy.gameObject.SetActive(true);
        enemy.transform.position = Vector3.zero;
        enemy.hp = hp;
        enemy.coin = coin;
        enemy.wood = wood;
        enemy.population = population;
        enemy.fixedSpeed = speed;
        enemy.physical = 1;
        enemy.magic = 1;
        enemy.Init();

        EnemyManager.waveEnemys.Add(enemy);

        UIUp.EnemyCount(EnemyManager.waveEnemys.Count, _instance._enemyCountMax);
        // Health is printed without formatting, so fractional values show all their digits.
        UIHint.Show3($"挑战怪 {enemy.enemyName} 血量：{hp}\n");

        return enemy;
    }

    /// <summary>
    /// Places a single foe with caller-supplied stats, then may attach halo components that carry
    /// the random multipliers.
    /// </summary>
    public static void CreateBossEnemy(string key, float hp, int coin, int wood, int population, float speed)
    {
        Enemy enemy = EnemyManager.enemyTypesPool[key].Pop().GetComponent<Enemy>();
        enemy.gameObject.SetActive(true);
        enemy.transform.position = Vector3.zero;
        enemy.hp = hp;
        enemy.coin = coin;
        enemy.wood = wood;
        enemy.population = population;
        enemy.fixedSpeed = speed;
        enemy.physical = 1;
        enemy.magic = 1;
        enemy.Init();

        // Index 0 (1.0) means no halo, so each halo is attached with a 4-in-5 chance,
        // independently of the other.
        float[] physical = new float[] { 1, 1.05f, 1.1f, 1.15f, 1.2f };
        float[] magic = new float[] { 1, 1.05f, 1.1f, 1.15f, 1.2f };

        int physicalIndex = Random.Range(0, physical.Length);
        int magicIndex = Random.Range(0, magic.Length);

        string txt = string.Empty;

        if (physicalIndex != 0)
        {
            HaloPhysical haloPhysical = enemy.gameObject.AddComponent<HaloPhysical>();
            haloPhysical.Init(enemy.transform, physical[physicalIndex]);
            // For example, 1.15 − 1 = 0.15 formats with P0 as 15%; the exact spacing depends on
            // the current culture.
            txt += $"  光环: 物理减伤{(physical[physicalIndex] - 1).ToString("P0")}";
        }
        if (magicIndex != 0)
        {
            HaloMagic haloMagic = enemy.gameObject.AddComponent<HaloMagic>();
            haloMagic.Init(enemy.transform, magic[magicIndex]);
            txt += $"  光环: 魔法减伤{(magic[magicIndex] - 1).ToString("P0")} ";
        }

        // Counted and shown like other spawns, with no comparison against the cap.
        EnemyManager.waveEnemys.Add(enemy);
        UIUp.EnemyCount(EnemyManager.waveEnemys.Count, _instance._enemyCountMax);
        UIHint.Show3($"<color=#FF0000>特殊BOSS</color> 血量：{hp}  {txt}\n");
    }
}
