/*
 * Shows the frame rate averaged over half-second windows in fpsTarget, timed with
 * realtimeSinceStartup so changing Time.timeScale does not skew it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    public Text fpsTarget;

    // 用于调节统计的时间
    private float updateInterval = 0.5f;

    // 上次更新的时间
    private float lastInterval;
    // 更新之后累计的帧数
    private int frames;

    // 实时帧数
    private float fps;

	//激活脚本后，初始化必要的变量
	void Start ()
    {
        // Starting the window at the current time keeps the first reading from including load
        // time.
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
	}

    void Update()
    {
        // 每一帧都对总帧数加1
        ++frames;

        // 当前的时间
        float timeNow = Time.realtimeSinceStartup;

        // 如果当前的时间达到上次的时间加上刷新时间
        if (timeNow >= lastInterval + updateInterval)
        {
            // 计算帧数
            fps = frames / (timeNow - lastInterval);

            // 重置变量
            frames = 0;
            lastInterval = timeNow;
			// F1 gives one decimal place; 30 frames in 0.5 seconds shows 60.0.
			fpsTarget.text = fps.ToString("F1");
        }
    }
}
