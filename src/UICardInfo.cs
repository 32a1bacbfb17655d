/*
 * Shows a single details panel for a figure, reached through static Show. It fills the name,
 * portrait, stats, two skill texts and group text. It then hides four group icon slots and turns
 * on one slot for each entry in groups, taking the portrait from whichever of the four
 * FigureManager quality pools holds that ID. Init must run first, because it sets the static
 * instance and starts the panel hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICardInfo : UIBase
{
    /// <summary>
    /// Set by Init. Show dereferences it without a check.
    /// </summary>
    static UICardInfo _instance;

    public Image header;
    public Text figureName;
    public Text strength;
    public Text agile;
    public Text intelligence;
    public Text oneStar;
    public Text threeStar;
    public Text groupName;
    public Transform group;
    public Text groupInfo;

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
        gameObject.SetActive(false);
        _instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Writes straight into the panel and activates it.
    /// </summary>
    public static void Show(FigureScriptableObject figure)
    {
        _instance.gameObject.SetActive(true);
        _instance.header.sprite = figure.header;
        _instance.figureName.text = figure.figureName;
        _instance.strength.text = string.Format("力量：{0}", figure.strength);
        _instance.agile.text = string.Format("敏捷：{0}", figure.agrle);
        _instance.intelligence.text = string.Format("智力：{0}", figure.intelligence);
        _instance.oneStar.text = figure.oneStartSkillContent;
        _instance.threeStar.text = figure.threeStartSkillContent;
        _instance.groupName.text = figure.groupName;
        // Clears all four icons first, so icons left over from a previously shown figure do not
        // remain.
        _instance.group.GetChild(0).gameObject.SetActive(false);
        _instance.group.GetChild(1).gameObject.SetActive(false);
        _instance.group.GetChild(2).gameObject.SetActive(false);
        _instance.group.GetChild(3).gameObject.SetActive(false);
        // Icon slot i matches groups entry i, so groups must not have more entries than group has
        // children. If an ID appears in several pools, the last pool searched sets the sprite. An
        // ID found in no pool leaves its slot hidden.
        for (int i = 0; i < figure.groups.Length; i++)
        {
            for (int j = 0; j < FigureManager.n_Card_BackpackItemGroup.Count; j++)
            {
                if (figure.groups[i] == FigureManager.n_Card_BackpackItemGroup[j].figureID)
                {
                    _instance.group.GetChild(i).gameObject.SetActive(true);
                    _instance.group.GetChild(i).GetComponent<Image>().sprite = FigureManager.n_Card_BackpackItemGroup[j].header;
                }
            }
            for (int j = 0; j < FigureManager.r_Card_BackpackItemGroup.Count; j++)
            {
                if (figure.groups[i] == FigureManager.r_Card_BackpackItemGroup[j].figureID)
                {
                    _instance.group.GetChild(i).gameObject.SetActive(true);
                    _instance.group.GetChild(i).GetComponent<Image>().sprite = FigureManager.r_Card_BackpackItemGroup[j].header;
                }
            }
            for (int j = 0; j < FigureManager.sr_Card_BackpackItemGroup.Count; j++)
            {
                if (figure.groups[i] == FigureManager.sr_Card_BackpackItemGroup[j].figureID)
                {
                    _instance.group.GetChild(i).gameObject.SetActive(true);
                    _instance.group.GetChild(i).GetComponent<Image>().sprite = FigureManager.sr_Card_BackpackItemGroup[j].header;
                }
            }
            for (int j = 0; j < FigureManager.ssr_Card_BackpackItemGroup.Count; j++)
            {
                if (figure.groups[i] == FigureManager.ssr_Card_BackpackItemGroup[j].figureID)
                {
                    _instance.group.GetChild(i).gameObject.SetActive(true);
                    _instance.group.GetChild(i).GetComponent<Image>().sprite = FigureManager.ssr_Card_BackpackItemGroup[j].header;
                }
            }
        }
        _instance.groupInfo.text = figure.grouoContent;
    }
}
