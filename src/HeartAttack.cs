/*
 * Homing magic projectile. Init sets the caster, target, start position and damage, and each frame
 * Update moves it toward the target. On arrival it deals magic damage, and a dead target ends it.
 * For a surviving target it looks for another wave enemy near the old one to switch to. It
 * destroys itself when none is found, when the caster is below level 3, or when fewer than two
 * enemies remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeartAttack : MonoBehaviour
{
    private Figure _figure;
    private Enemy _enemy;
    private float _damage;

    private void Awake()
    {

    }

    private void Update()
    {
        // The step is a fixed 0.2 units per frame.
        Vector3 pos = Vector3.MoveTowards(transform.localPosition, _enemy.transform.localPosition, 0.2f);
        gameObject.transform.localPosition = pos;

        // Unity's Vector3 equality is approximate, and MoveTowards snaps exactly onto the target
        // once it is within one step, so this check does fire.
        if(gameObject.transform.localPosition == _enemy.transform.localPosition)
        {         
            _enemy.InjuredMagic(_figure, _damage);

            if (_enemy.Die() == false)
            {   //已存活
                if(EnemyManager.waveEnemys.Count < 2 || _figure.lv != 3)
                {
                    Destroy(gameObject);
                }
                bool create = true;
                for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
                {
                    Enemy enemy = EnemyManager.waveEnemys[i];
                    // Squared distance avoids a square root; the threshold of 3 is a real distance
                    // of about 1.73.
                    float distance = (enemy.transform.localPosition - _enemy.transform.localPosition).sqrMagnitude;
                    float max = 3f;
                    if (distance < max && !enemy.Equals(_enemy))
                    {
                        _enemy = enemy;
                        create = false;
                        return;
                    }
                }
                if (create)
                {
                    Destroy(gameObject);
                }
            }
            else
            {   //已死亡
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Update reads _enemy every frame, so Init must run before the first Update.
    /// </summary>
    public void Init(Figure figure, Enemy enemy, Vector3 pos, float damage)
    {
        _figure = figure;
        _enemy = enemy;
        _damage = damage;
        transform.localPosition = pos;
    }

    IEnumerator WaitDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
