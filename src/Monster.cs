/*
 * An enemy that starts its route at fixedSpeed and, with no pool key, is destroyed 3 seconds after
 * death.
 */
using UnityEngine;

public class Monster : Enemy
{

    public override void Init()
    {
        _nav.Init(fixedSpeed);
        _die = false;

        _matterTime = 3;
    }

}
