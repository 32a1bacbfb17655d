/*
 * A pooled enemy: Init resets route, alive state, nav and death animation for reuse, and the
 * corpse returns to the "Slime" pool 1.5 seconds after death.
 */
using UnityEngine;

public class Slime : Enemy
{

    public override void Init()
    {
        _nav.Init(fixedSpeed);
        _die = false;
        _poolKey = "Slime";
        _matterTime = 1.5f;
        // 因为对象池的问题要重置一下组件
        _nav.enabled = true;
        _anima.SetBool("die", false);
    }

}
