/*
 * Three hint styles share one instance: a confirm dialog with a caller's callback, a single
 * message that hides after 2 seconds, and a message log that appends while visible and hides 5
 * seconds after its last addition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIHint : UIBase
{
    private static UIHint _instance;
    private Coroutine _enumerator2;
    private Coroutine _enumerator3;

    public GameObject show1;
    public Text content1;
    public Button confirm1;
    public Button cancel1;
    
    public GameObject show2;
    public Text content2;

    public Text content3;

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
    }

    public override void Init()
    {
        _instance = this;
        show1.SetActive(false);
        show2.SetActive(false);
        content3.gameObject.SetActive(false);
        cancel1.onClick.AddListener(CancelShow1);
    }

    /// <summary>
    /// 确认提示
    /// </summary>
    public static void Show1(string content, UnityAction callback)
    {
        _instance.gameObject.SetActive(true);
        _instance.show1.SetActive(true);

        // A fresh event replaces confirm1.onClick on each call, so only the latest callback runs,
        // and it runs before the dialog hides.
        Button.ButtonClickedEvent function = new();
        function.AddListener(callback);
        function.AddListener(() => { _instance.show1.SetActive(false); });

        _instance.confirm1.onClick = function;
        _instance.content1.text = content;
    }

    private void CancelShow1()
    {
        _instance.show1.SetActive(false);
    }

    /// <summary>
    /// 行为提示
    /// </summary>
    public static void Show2(string content)
    {
        _instance.show2.SetActive(true);
        _instance.content2.text = content;

        // Restarting the timer keeps the message up for 2 seconds after the latest call.
        if (_instance._enumerator2 != null)
        {
            _instance.StopCoroutine(_instance._enumerator2);
        }

        _instance._enumerator2 = _instance.StartCoroutine(_instance.DelayHidden(_instance.show2, 2.0f));
    }

    public static void Show3(string content)
    {
        // Text is cleared only when the log was hidden, so calls less than 5 seconds apart append,
        // with no separator added.
        if (!_instance.content3.gameObject.activeSelf)
        {
            _instance.content3.text = string.Empty;
        }
        _instance.content3.gameObject.SetActive(true);
        _instance.content3.text += content;

        if (_instance._enumerator3 != null)
        {
            _instance.StopCoroutine(_instance._enumerator3);
        }

        _instance._enumerator3 = _instance.StartCoroutine(_instance.DelayHidden(_instance.content3.gameObject, 5.0f));
    }

    private IEnumerator DelayHidden(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(false);
    }
}
