/*
 * Area-damage effect. Every _interval seconds it deals physical damage to each living wave enemy
 * whose squared distance from this object is under 5. _curTime starts at 1, so the first hit lands
 * on the first frame. Once the time passed to Init has elapsed, the object is deactivated rather
 * than destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JianMeans : MonoBehaviour
{
    private float _interval = 1f;
    private float _curTime = 1f;
    private float _damage = 1f;
    private Figure _figure;

    private void Start()
    {
               
    }

    private void Update()
    {
        _curTime += Time.deltaTime;
        if (_curTime >= _interval)
        {
            // With no enemies the timer is not reset, so a hit fires as soon as an enemy appears.
            if(EnemyManager.waveEnemys.Count == 0)
            {
                return;
            }
            List<Enemy> enemys = new List<Enemy>();  //存储攻击对象

            _curTime = 0f;
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)  //遍历到列表里所有怪物
            {
                // Enemy local positions are compared with this object's world position.
                float distance = (EnemyManager.waveEnemys[i].transform.localPosition - transform.position).sqrMagnitude;
                float max = 5f;
                if (distance < max) //怪物距离小于最大距离加到列表里
                {
                    enemys.Add(EnemyManager.waveEnemys[i]);
                }
            }
            for (int i = 0; i < enemys.Count; i++) //遍历并攻击
            {
                if (enemys[i].Die() == false)
                {
                    enemys[i].InjuredPhysical(_figure, _damage);
                }
            }
        }
    }

    public void Init(float time, Figure figure, float damage)  //初始化粒子时间
    {
        StartCoroutine(WaitHidden(time));
        _figure = figure;
        _damage = damage;
        // Resetting to 1 makes a reused, reactivated object hit on its next frame.
        _curTime = 1f;
    }

    private IEnumerator WaitHidden(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
