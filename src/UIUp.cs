/*
 * Fills the top bar's enemy count, wave and time labels through static methods that use the
 * instance set in Init. The back button asks for confirmation before loading the Menu scene. The
 * settings button toggles UISetting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIUp : UIBase {
    private static UIUp _instance;
    // up
    public Button back;
    public Button set;
    public Text enemyCount;
    public Text wave;
    public Text time;

    public override void Disable() { }

    public override void Enable() { }

    public override void Init() {
        _instance = this;
        back.onClick.AddListener(Back);
        set.onClick.AddListener(Set);
    }

    public static void EnemyCount(int num, int count) {
        // Example: EnemyCount(3, 20) shows "3 / 20".
        _instance.enemyCount.text = $"{num} / {count}";
    }

    public static void Wave(int num) {
        _instance.wave.text = num.ToString();
    }

    public static void Time(int num) {
        _instance.time.text = num.ToString();
    }

    private void Back() {
        UIHint.Show1("退出游戏吗？", () => { SceneManager.LoadScene("Menu"); });
    }

    private void Set() {
        UISetting.Show();
    }
}
