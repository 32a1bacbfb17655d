/*
 * Popup showing a figure's group name and description, hidden by the next left mouse release; a
 * Show while it is open is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGroupPlane : UIBase
{
    private static UIGroupPlane _instance;

    public RectTransform rect;
    public Text groupName;
    public Text groupContent;

    void Awake()
    {
        
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            gameObject.SetActive(false);
        }
    }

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
        gameObject.SetActive(false);
    }

    public static void Show(Figure figure)
    {
        if (_instance.gameObject.activeSelf)
        {
            return;
        }

        _instance.gameObject.SetActive(true);
        _instance.groupName.text = figure.figure.groupName;
        _instance.groupContent.text = figure.figure.grouoContent;
        // Forces layout now so rect fits the new text within this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_instance.rect);
    }
}
