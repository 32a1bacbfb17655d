/*
 * Resets a Bat for reuse under pool key Bat, re-enabling navigation and clearing die.
 */
using UnityEngine;

public class Bat : Enemy {
    public override void Init() {
        _nav.Init(fixedSpeed);
        _die = false;
        _poolKey = "Bat";

        _matterTime = 1.5f;
        _nav.enabled = true;
        _anima.SetBool("die", false);

    }
}
