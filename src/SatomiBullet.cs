/*
 * Pooled bouncing bullet. Init resets the bounce count and damage multiplier, and each frame
 * Update moves it 0.4 units toward the target's body. On arrival it deals physical damage times
 * _attackNum to a living target, then switches to the first other wave enemy within squared
 * distance 3 of that body. A level-3 caster raises the multiplier by 0.1 per bounce. When the
 * bounces run out, the wave is empty or no neighbour is found, the bullet deactivates and pushes
 * itself back into _pool.
 */
using UnityEngine;

public class SatomiBullet : MonoBehaviour
{
    private Figure _figure;
    private Pool<GameObject> _pool;
    private Enemy _enemy;
    private float _damage;
    private int _attackCount;
    private float _attackNum;

    private void Awake()
    {
  
    }

    private void Update()
    {
        Vector3 pos = Vector3.MoveTowards(transform.localPosition, _enemy.body.position, 0.4f);
        gameObject.transform.localPosition = pos;

        if(gameObject.transform.localPosition == _enemy.body.position)
        {
            if(_enemy.Die() == false)
            {
                _enemy.InjuredPhysical(_figure, _damage * _attackNum);
            }
            // _attackCount counts bounces already made, so the bullet hits at most five times: the
            // first target plus four bounces. At level 3 the multipliers go 1, 1.1, 1.2, 1.3 and
            // 1.4.
            if(_attackCount >= 4 || EnemyManager.waveEnemys.Count == 0)
            {
                gameObject.SetActive(false);
                _pool.Push(gameObject);
                return;
            }

            bool create = true;
            for (int i = 0; i < EnemyManager.waveEnemys.Count; i++)
            {
                Enemy enemy = EnemyManager.waveEnemys[i];
                // The distance is taken from the old target's body, so the chain spreads from
                // where the bullet just landed.
                float distance = (enemy.transform.localPosition - _enemy.body.position).sqrMagnitude;
                float max = 3f;
                if (distance < max && !enemy.Equals(_enemy))
                {                                   
                    if(_figure.lv == 3)
                    {
                        _attackNum += 0.1f;
                    }
                    _attackCount++; 
                    _enemy = enemy;
                    create = false;
                    break;
                }               
            }
            // create stays true only when no neighbour was found, which ends the chain.
            if (create)
            {
                gameObject.SetActive(false);
                _pool.Push(gameObject);
            }
        }
    }

    public void Init(Figure figure, Pool<GameObject> pool, Enemy enemy, Vector3 pos, float damage)
    {
        _figure = figure;
        _pool = pool;
        _enemy = enemy;
        _damage = damage;
        _attackCount = 0;
        // Both counters must be reset here because pooled instances are reused.
        _attackNum = 1;
        transform.localPosition = pos;
    }

}
