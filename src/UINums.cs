/*
 * Shows floating damage numbers over world positions, using separate pools for physical and magic
 * text objects. Init must run before any static call, because the static methods reach everything
 * through _instance. Start prefills both pools. Each call converts the world point into the rect's
 * local space, pops a text object, writes the rounded number and schedules Hidden to return it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINums : UIBase {

    private static UINums _instance;
    private Pool<GameObject> _physicalPool;
    private Pool<GameObject> _magicPool;
    public RectTransform rect;
    public Camera gameCamera;
    public GameObject physical;
    public GameObject magic;

    public override void Disable() { }

    public override void Enable() { }

    public override void Init() {
        _instance = this;
        _physicalPool = new Pool<GameObject>(physical, 0);
        _magicPool = new Pool<GameObject>(magic, 0);
    }

    private void Start() {
        // Ten of each kind are created hidden under this object, so early hits reuse them instead
        // of instantiating.
        for (int i = 0; i < 10; i++) {
            GameObject obj = Instantiate(physical, transform);
            obj.SetActive(false);
            _physicalPool.Push(obj);

            GameObject obj2 = Instantiate(magic, transform);
            obj2.SetActive(false);
            _magicPool.Push(obj2);
        }
    }

    private void Update() {
    }

    public static void Physical(Vector3 target, float num) {
        // The world point goes to screen space, then into rect's local space with the same camera,
        // so the text lands over the target.
        Vector3 screenPoint = _instance.gameCamera.WorldToScreenPoint(target);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_instance.rect, screenPoint,
            _instance.gameCamera, out Vector2 position);
        GameObject obj = _instance._physicalPool.Pop(_instance.transform);
        obj.SetActive(true);
        // F0 rounds to a whole number; 12.6 shows as 13.
        obj.GetComponent<Text>().text = num.ToString("F0");
        obj.GetComponent<RectTransform>().anchoredPosition = position;
        _instance.StartCoroutine(_instance.Hidden(_instance._physicalPool, obj));
    }

    public static void Magic(Vector3 target, float num) {
        Vector3 screenPoint = _instance.gameCamera.WorldToScreenPoint(target);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_instance.rect, screenPoint,
            _instance.gameCamera, out Vector2 position);
        GameObject obj = _instance._magicPool.Pop(_instance.transform);
        obj.SetActive(true);
        obj.GetComponent<Text>().text = num.ToString("F0");
        obj.GetComponent<RectTransform>().anchoredPosition = position;
        _instance.StartCoroutine(_instance.Hidden(_instance._magicPool, obj));
    }

    /// <summary>
    /// After half a second the object is hidden and pushed back into the pool it came from.
    /// Physical and magic objects never mix.
    /// </summary>
    private IEnumerator Hidden(Pool<GameObject> pool, GameObject obj) {
        yield return new WaitForSeconds(0.5f);
        obj.SetActive(false);
        pool.Push(obj);
    }
}
