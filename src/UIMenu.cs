/*
 * Drives the main menu. Init shows the app version and wires five buttons. Challenge starts
 * loading the Game scene asynchronously with activation held back. Update then grows a progress
 * bar and releases the scene once loading counts as complete. The instructions button toggles its
 * panel and hides the challenge panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMenu : UIBase {
    private AsyncOperation _async; // 切换场景时使用它
    private float _asyncProgress;
    private bool _loadState;
    // 开始页面
    public Text version;
    public GameObject instructions;
    public GameObject challenge;
    public Button btn1;
    public Button btn2;
    public Button btn3;
    public Button btn4;
    public Button btn5;
    public GameObject load;
    public RectTransform progres;

    private void Update() {
        if (!_loadState) { return; }
        if (_async != null) {
            _asyncProgress = _async.progress;
            // While activation is held, Unity's async load stops at 0.9. So 0.9 counts as done, or
            // the bar would never fill and the scene would never switch.
            if (_async.progress >= 0.9f) {
                _asyncProgress = 1;
            }
            // Width scales to 1920 at full progress; for example, 0.45 gives 864 by 10.
            progres.sizeDelta = new Vector2(1920 * _asyncProgress, 10);

            if (_asyncProgress >= 1.0f) {
                _loadState = false;
                _async.allowSceneActivation = true;
                _async = null;
            }
        }
    }

    public override void Disable() { }

    public override void Enable() { }

    public override void Init() {
        version.text = Application.version;

        btn1.onClick.AddListener(Quit);
        btn2.onClick.AddListener(Instructions);
        btn3.onClick.AddListener(Challenge);
        btn4.onClick.AddListener(Magic);
        btn5.onClick.AddListener(Fairy);
    }

    IEnumerator Wait() {
        yield return new WaitForSeconds(1);
        _async.allowSceneActivation = true;
        _async = null;
    }

    private void Quit() {
        Application.Quit();
    }

    private void Instructions() {
        instructions.SetActive(!instructions.activeSelf);
        challenge.SetActive(false);
    }

    private void Challenge() {
        _loadState = true;
        _async = SceneManager.LoadSceneAsync("Game"); // 预加载场景
        // Update sets this back to true once progress reaches 0.9.
        _async.allowSceneActivation = false;
        load.SetActive(true);
        instructions.SetActive(false);
    }

    private void Magic() {

    }

    private void Fairy() {

    }
}
