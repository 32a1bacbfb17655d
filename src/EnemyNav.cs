/*
 * Moves an enemy along fixed local-space waypoints: once through the five points of _pos1, then
 * around the four corners of _pos2 without end. Init has to be called for each spawn, because it
 * resets the indices, sets the first target and the speed, and faces the first point. SetSpeed
 * changes only the step size. Arrival counts when MoveTowards returns the target itself, which
 * happens once a step covers the remaining distance.
 */
using UnityEngine;

public class EnemyNav : MonoBehaviour
{
    // 两条导航路线，如果是一条为了方便就用两条复制，第二条如果是1一定是反过来
    private Vector3[] _pos1;
    /// <summary>
    /// Closed loop walked after _pos1 ends; it spans a wider area than _pos1.
    /// </summary>
    private Vector3[] _pos2;
    // 移动的点
    private Vector3 _targetPos;
    // 路线1的下标
    private int _pos1Index;
    private int _pos2Index;

    // 是否开始第二次循环
    private bool _cycle;

    /// <summary>
    /// Units per second; each frame moves by moveSpeed * deltaTime toward _targetPos.
    /// </summary>
    public float moveSpeed;

    public void Awake()
    {
        // 存放浮点
        _pos1 = new Vector3[5];
        _pos1[0] = new Vector3(-5, 0, 0);
        _pos1[1] = new Vector3(-5, 0, 6);
        _pos1[2] = new Vector3(5, 0, 6);
        _pos1[3] = new Vector3(5, 0, -5);
        _pos1[4] = new Vector3(-11, 0, -5);

        // 第二条为了扩大总路线
        _pos2 = new Vector3[4];
        _pos2[0] = new Vector3(-11, 0, 10);
        _pos2[1] = new Vector3(9, 0, 10);
        _pos2[2] = new Vector3(9, 0, -9);
        _pos2[3] = new Vector3(-11, 0, -9);
    }

    public void Update()
    {
        // 计算每次移动点
        Vector3 pos = Vector3.MoveTowards(transform.localPosition, _targetPos, Time.deltaTime * moveSpeed);
        // 设置移动
        gameObject.transform.localPosition = pos;

        // 如果到达了最终点
        if (pos == _targetPos)
        {
            // 如果还没有进行循环
            if (_cycle == false)
            {
                // 如果下标大于路线1的长度
                _pos1Index++;
                // After the last _pos1 point (index 4) the index becomes 5 and the route switches
                // to _pos2 at its current index, which is 0 after Init.
                if (_pos1Index >= _pos1.Length)
                {
                    // 移动点赋值为路线2当前下标的点
                    _targetPos = _pos2[_pos2Index];
                    // 开始遍历路线2
                    _cycle = true;
                }
                else
                {
                    // 如果没有到路线1的终点就继续给移动点赋值路线1
                    _targetPos = _pos1[_pos1Index];
                }
            }
            else
            {
                // 如果是第二次循环
                _pos2Index++;
                // 到了最后一个点后重置路线重新遍历
                if (_pos2Index >= _pos2.Length)
                {
                    // Wrapping from 3 back to 0 makes _pos2 a repeating loop.
                    _pos2Index = 0;
                }
                _targetPos = _pos2[_pos2Index];
            }

            // 让怪物转头
            transform.rotation = Quaternion.LookRotation(_targetPos - transform.position);
        }
    }

    public void Init(float speed)
    {
        _cycle = false;
        _pos1Index = 0;
        _pos2Index = 0;
        // The first target is always _pos1[0], whatever position the enemy spawned at.
        _targetPos = _pos1[0];
        moveSpeed = speed;
        transform.rotation = Quaternion.LookRotation(_targetPos - transform.position);
    }

    public void SetSpeed(float num)
    {
        // Takes effect on the next Update step; the route and target are unchanged.
        moveSpeed = num;
    }

}
