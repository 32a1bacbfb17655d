/*
 * Shows a figure's detailed combat numbers as whole percentages together with its one-star and
 * three-star skill texts, and hides itself on the next left mouse release. Show is static and
 * works through the instance stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFigureInfoPlane : UIBase
{
    private static UIFigureInfoPlane _instance;
    public Text physical1;
    public Text physical2;
    public Text physical3;
    public Text physical4;
    public Text magic1;
    public Text magic2;
    public Text magic3;
    public Text magic4;
    public Text oneStartSkill;
    public Text threeStartSkill;
    public Text reveal;

    private void Update()
    {
        // Any left-button release anywhere hides the panel while it is active.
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
        // While already open, a further Show is ignored, so the first figure's values stay.
        if (_instance.gameObject.activeSelf)
        {
            return;
        }

        _instance.gameObject.SetActive(true);
        _instance.physical1.text = figure.physical1.ToString("P0");
        _instance.physical2.text = figure.physical2.ToString("P0");
        _instance.physical3.text = figure.physical3.ToString("P0");
        // Attack speed is shown inverted: attackSpeed 2 gives 1 / 2 = 0.5, about 50 percent.
        _instance.physical4.text = (1.0f / figure.attackSpeed).ToString("P0");
        _instance.magic1.text = figure.magic1.ToString("P0");
        _instance.magic2.text = figure.magic2.ToString("P0");
        _instance.magic3.text = figure.magic3.ToString("P0");
        // Shown as 1 − cooling, so cooling 0.8, lowered by equipment, appears as about 20 percent.
        _instance.magic4.text = (1.0f - figure.cooling).ToString("P0");
        _instance.oneStartSkill.text = figure.figure.oneStartSkillContent;
        _instance.threeStartSkill.text = figure.figure.threeStartSkillContent;
        _instance.reveal.text = _instance.Reveal(figure);
    }

    /// <summary>
    /// GameData.reveal 1 or 2 picks a colored label and shows the text; any other value hides it.
    /// The returned string is the label followed by a full-width colon.
    /// </summary>
    private string Reveal(Figure figure)
    {
        string c = string.Empty;
        string p = string.Empty;

        if (GameData.reveal == 1)
        {
            c = "<color='#660099'>魔</color>";
            reveal.gameObject.SetActive(true);
        }
        else if (GameData.reveal == 2)
        {
            c = "<color='#FFFF99'>仙</color>";
            reveal.gameObject.SetActive(true);
        }
        else
        {
            reveal.gameObject.SetActive(false);
        }

        return $"{c}：{p}";
    }
}
