/*
 * An aura attached to a tower that, each frame, sets physical to _percent on every wave enemy
 * within squared distance 5 (about 2.24 units) and resets it to 1 when the enemy leaves.
 * _buffEnemys records who was changed, so each enemy is written once on entry and once on exit.
 * Init has to run right after the component is added, because Update writes _percent only when an
 * enemy enters. OnDestroy resets every enemy still recorded.
 */
using System.Collections.Generic;
using UnityEngine;

// 放到物理虎伤害修改，脚本包含到塔的内部，所以检测的是塔的位置+光环的位置来确定范围有几个怪物
public class HaloPhysical : MonoBehaviour
{
    // 已经在被buff的敌人
    private List<Enemy> _buffEnemys;

    private float _percent;

    private void Awake()
    {
        _buffEnemys = new List<Enemy>();

        // Zeroing the local position places the aura at its parent's origin.
        transform.localPosition = Vector3.zero;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
        {
            Enemy enemy = EnemyManager.waveEnemys[i];
            float distance = (enemy.transform.localPosition - transform.localPosition).sqrMagnitude;
            // Squared distance 5 means a radius of about 2.24 units.
            float value = 5;

            if (distance < value)
            {
                if (_buffEnemys.Contains(enemy) == false)
                {
                    // Enemy.InjuredPhysical divides by physical, so a _percent of 0.5 doubles
                    // physical damage on this enemy.
                    enemy.physical = _percent;
                    _buffEnemys.Add(enemy);
                }
            }
            else
            {
                if (_buffEnemys.Contains(enemy) == true)
                {
                    enemy.physical = 1;
                    // Dead enemies leave waveEnemys and are not visited here, so their physical
                    // stays at _percent until OnDestroy.
                    _buffEnemys.Remove(enemy);
                }
            }
        }
    }

    public void Init(Transform parent, float percent)
    {
        // Only the visual halo prefab is spawned here; the range check itself is in Update.
        GameObject halo = Instantiate(Halo.GetPhysicalHalo(), parent);
        halo.SetActive(true);

        _percent = percent;
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _buffEnemys.Count; i++)
        {
            // Puts every enemy still recorded back to the neutral divisor of 1.
            _buffEnemys[i].physical = 1;
        }
    }

}
