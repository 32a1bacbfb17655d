/*
 * Area field that lives two seconds from Start. Each frame Update adds wave enemies within squared
 * distance 5 to _enemys and drops those that leave, restoring their speed with SlowDown(1). Every
 * second it damages the tracked living enemies and removes dead ones. In active mode it pulls
 * tracked enemies 0.1 units per frame toward its centre; otherwise it applies SlowDown(_ratio)
 * every frame. When the lifetime ends, the coroutine restores the speed of every enemy still
 * tracked before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Retron : MonoBehaviour
{
    private Figure _figure;
    private float _damage;
    private float _ratio = 0.5f;
    private float _skillTime = 1f;
    private float _curSkillTime = 1f;
    private List<Enemy> _enemys;
    private bool _active;


    private void Start()
    {
        _enemys = new List<Enemy>();

        StartCoroutine(Destroy());   
    }

    private void Update()
    {       
        for(int i = 0; i < EnemyManager.waveEnemys.Count; i++)
        {
            Enemy enemy = EnemyManager.waveEnemys[i];
            float distance = (enemy.transform.localPosition - transform.localPosition).sqrMagnitude;
            float max = 5f;

            if (distance < max)
            {   //距离小于最大距离
                // The Contains check keeps each enemy in the list once, so damage and slowing
                // apply once per enemy.
                if (_enemys.Contains(enemy) == false)
                {
                    _enemys.Add(enemy);
                }               
            }
            else
            {   //距离大于最大距离
                if (_enemys.Contains(enemy))
                {
                    _enemys.Remove(enemy);
                    enemy.SlowDown(1);
                }
            }
        }
        _curSkillTime += Time.deltaTime;

        if (_curSkillTime >= _skillTime)
        {
            _curSkillTime = 0f;
            for (int i = 0; i < _enemys.Count; i++) //遍历并攻击
            {
                if (_enemys[i].Die())
                {
                    _enemys.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the enemy that shifted into slot i from
                    // being skipped.
                    i--;
                }
                else
                {
                    _enemys[i].InjuredPhysical(_figure, _damage);
                }
            }
        }

        for (int i = 0; i < _enemys.Count; i++)  //遍历周围怪物
        {
            if (_active)  //活动主动吸引怪物
            {
                // This local shadows the component's transform, hence this.transform on the next
                // line.
                Transform transform = _enemys[i].transform;
                Vector3 pos = Vector3.MoveTowards(transform.localPosition, this.transform.localPosition, 0.1f);
                transform.localPosition = pos;
            }
            else
            {
                _enemys[i].SlowDown(_ratio);
            }
        }
    }

    /// <summary>
    /// Init only sets fields; the two-second lifetime is started in Start regardless of what Init
    /// receives.
    /// </summary>
    public void Init(Figure figure, Vector3 pos, float damage, float ratio, bool active)
    {
        _figure = figure;
        _damage = damage;
        _ratio = ratio;
        _active = active;
        transform.localPosition = pos;
    }

    /// <summary>
    /// The coroutine shares the name Destroy, but the call with an argument inside it resolves to
    /// Object.Destroy(gameObject).
    /// </summary>
    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(2);
        for (int i = 0; i < _enemys.Count; i++)  //恢复周围怪物的速度
        {
            _enemys[i].SlowDown(1);
        }
        Destroy(gameObject);
    }

}
