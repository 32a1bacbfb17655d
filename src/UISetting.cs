/*
 * Holds the settings panel for volume, field of view, shadows and the fps display. The choices
 * live in static fields, so a new instance, such as after a scene reload, reapplies the last
 * values. Init binds each control to a fresh event, then pushes the stored values into both the
 * controls and the scene objects. Show flips the panel and the camera's movement flag together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : UIBase {

    private static UISetting _instance;
    /// <summary>
    /// Defaults are full volume, field of view 50, soft shadows and the fps display on.
    /// </summary>
    private static float _volumeValue = 1;
    private static float _viewValue = 50;
    private static bool _shadow = true;
    private static bool _fps = true;
    public Slider volume;
    public Slider view;
    public AudioSource audioSource;
    public Camera gameCamera;
    public Toggle shadow;
    public Light directionalLight;
    public Toggle fps;
    public GameObject fpsObj;

    public override void Disable() {
        gameObject.SetActive(false);
    }

    public override void Enable() {
        gameObject.SetActive(true);
    }

    public override void Init() {
        _instance = this;
        gameObject.SetActive(false);

        // A newly created event replaces the control's old one, so only the handler added here
        // runs on change.
        var sli = new Slider.SliderEvent();
        sli.AddListener(Volume);
        volume.onValueChanged = sli;

        var sli2 = new Slider.SliderEvent();
        sli2.AddListener(View);
        view.onValueChanged = sli2;

        var tog = new Toggle.ToggleEvent();
        tog.AddListener(Shadow);
        shadow.onValueChanged = tog;

        var tog1 = new Toggle.ToggleEvent();
        tog1.AddListener(Fps);
        fps.onValueChanged = tog1;

        InitValue(_volumeValue, _viewValue, _shadow, _fps);
    }

    public static void Show() {
        // Both flags flip together, so they stay opposite only if they start that way: panel
        // hidden, camera movable.
        GameCamera.canMove = !GameCamera.canMove;
        _instance.gameObject.SetActive(!_instance.gameObject.activeSelf);
    }

    private void InitValue(float value1, float value2, bool on1, bool on2) {
        // Setting a control to the value it already holds may not raise its event. That is why the
        // handlers below are also called directly.
        volume.value = value1;
        view.value = value2;
        shadow.isOn = on1;
        fps.isOn = on2;
        // 回调函数也调用一次
        Volume(value1);
        View(value2);
        Shadow(on1);
        Fps(on2);
    }

    private void Volume(float num) {
        _volumeValue = num;
        audioSource.volume = num;
    }

    private void View(float num) {
        _viewValue = num;
        gameCamera.fieldOfView = num;
    }

    private void Shadow(bool state) {
        _shadow = state;
        // True selects soft shadows on the directional light, and false turns shadows off.
        if (state) {
            directionalLight.shadows = LightShadows.Soft;
        } else {
            directionalLight.shadows = LightShadows.None;
        }
    }

    private void Fps(bool state) {
        _fps = state;
        fpsObj.SetActive(state);
    }
}
