/*
 * Fires the Attack_1 trigger on the assigned Animator whenever Space is pressed, once per key
 * press.
 */
using UnityEngine;

public class Rikayon : MonoBehaviour {
    /// <summary>
    /// 动画控制器
    /// </summary>
    public Animator animator;

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            animator.SetTrigger("Attack_1");
        }
    }
}
