/*
 * A pooled projectile that homes on one enemy, applies damage and any attack effect on arrival,
 * then returns itself to the pool. Init must run before the bullet is active, because Update
 * dereferences the stored enemy every frame.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    private Figure _figure;
    private Enemy _enemy;
    private float _damage;
    private Pool<GameObject> _pool;

    /// <summary>
    /// 子弹上的攻击状态
    /// </summary>
    private AttackStateType _attackStateType;
    /// <summary>
    /// 也就是这颗子弹上所传入的状态参数
    /// </summary>
    private float _stateTime;
    private float _stateValue;

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // Moves at most 0.4 units per frame. MoveTowards returns the exact target once it is
        // within that step, which is what lets the equality test below succeed.
        Vector3 newPos = Vector3.MoveTowards(transform.localPosition, _enemy.body.position, 0.4f);
        gameObject.transform.localPosition = newPos;

        if (gameObject.transform.localPosition == _enemy.body.position) {
            // Damage and effects are applied only while Die() returns false; the bullet is
            // recycled either way.
            if (!_enemy.Die()) {
                _enemy.InjuredPhysical(_figure, _damage);

                switch (_attackStateType) {
                    case AttackStateType.SlowDown: {
                            _enemy.SlowDownTime(_stateTime, _stateValue);
                        }
                        break;
                    case AttackStateType.Freeze: {

                        }
                        break;
                    case AttackStateType.ED: {

                        }
                        break;
                }
            }

            Recycle();
        }
    }

    /// <summary>
    /// 实现子弹的初始化
    /// 1. 设置子弹方向
    /// 2. 设置子弹攻击的敌机
    /// 3. 设置子弹攻击力
    /// </summary>
    public void Init(Figure figure, Pool<GameObject> pool, Enemy enemy, Vector3 pos, float damage) {
        _figure = figure;
        _pool = pool;
        _enemy = enemy;
        _damage = damage;
        transform.localPosition = pos;
    }
    
    private void Recycle() {
        // Clearing the effect type means a reused bullet carries no slow-down unless AttackState
        // is called again for that shot.
        _attackStateType = AttackStateType.None;
        gameObject.SetActive(false);
        _pool.Push(gameObject);
    }

    public void AttackState(AttackStateType attackStateType, float time, float value) {
        _attackStateType = attackStateType;
        _stateTime = time;
        _stateValue = value;
    }
}
