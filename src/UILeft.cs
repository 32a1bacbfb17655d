/*
 * Left-side toolbar with game speed presets, toggles for the guide, card, backpack and damage
 * panels, and a damage ranking of figures. UpdateHarm adds damage per figureID into a list kept
 * sorted from highest to lowest and redraws the ranking rows when that panel is open. Init must
 * run before UpdateHarm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILeft : UIBase
{
    private static UILeft _instance;
    /// <summary>
    /// Damage totals, one entry per figureID, ordered by num from highest to lowest.
    /// </summary>
    private List<HarmInfo> _harmInfos;

    public Button gameSpeed;
    public GameObject gameSpeedBox;
    public Button gameSpeedPause;
    public Button gameSpeed1;
    public Button gameSpeed2;
    public Button gameSpeed5;
    public Button guide;
    public GameObject guideObj;
    public Button card;
    public GameObject cardObj;
    public Button backpack;
    public GameObject backpackObj;
    public Button harm;
    public GameObject harmObj;
    public Transform harmList;

    public override void Init()
    {
        _instance = this;
        _harmInfos = new List<HarmInfo>();
    }

    public override void Enable()
    {
        
    }

    public override void Disable()
    {
        
    }

    private void Start()
    {
        gameSpeed.onClick.AddListener(GameSpeed);
        gameSpeedPause.onClick.AddListener(() => { SetGameSpeed(0); });
        gameSpeed1.onClick.AddListener(() => { SetGameSpeed(1); });
        gameSpeed2.onClick.AddListener(() => { SetGameSpeed(2); });
        gameSpeed5.onClick.AddListener(() => { SetGameSpeed(5); });
        guide.onClick.AddListener(Guide);
        card.onClick.AddListener(Card);
        backpack.onClick.AddListener(Backpack);
        harm.onClick.AddListener(Harm);
    }

    void Update()
    {

    }

    private void GameSpeed()
    {
        gameSpeedBox.SetActive(!gameSpeedBox.activeSelf);
    }

    private void SetGameSpeed(float num)
    {
        // Sets Time.timeScale directly: 0 pauses time-scaled updates and 5 runs them five times as
        // fast.
        Time.timeScale = num;
    }

    private void Guide()
    {
        // Camera movement and guide visibility flip together on each click.
        GameCamera.canMove = !GameCamera.canMove;
        guideObj.SetActive(!guideObj.activeSelf);
    }

    private void Card()
    {
        cardObj.SetActive(!cardObj.activeSelf);
    }

    private void Backpack()
    {
        backpackObj.SetActive(!backpackObj.activeSelf);
    }

    private void Harm()
    {
        // With no damage recorded, a hint is shown and the panel is left as it is.
        if (_instance._harmInfos.Count == 0)
        {
            UIHint.Show2("暂无防御塔造成伤害");
        }
        else
        {
            harmObj.SetActive(!harmObj.activeSelf);

            if (harmObj.activeSelf)
            {
                SetHarmInfo();
            }
        }
    }

    /// <summary>
    /// 更新伤害信息
    /// </summary>
    public static void UpdateHarm(Figure figure, float num)
    {
        // Entries match by figureID, so separate figures of the same kind share one total. A match
        // gets num added, is stored back at index i and moved up by SortHarm; otherwise a new
        // entry is inserted in order.
        for (int i = 0; i < _instance._harmInfos.Count; i++)
        {
            HarmInfo tempHarmInfo = _instance._harmInfos[i];

            if (tempHarmInfo.figure.figure.figureID == figure.figure.figureID)
            {
                tempHarmInfo.num += num;
                _instance._harmInfos[i] = tempHarmInfo;
                _instance.SortHarm(i, tempHarmInfo);
                _instance.SetHarmInfo();
                return;
            }
        }

        HarmInfo harmInfo = new();
        harmInfo.figure = figure;
        harmInfo.num = num;
        _instance.InsertHarm(harmInfo);
        _instance.SetHarmInfo();
    }

    private void SortHarm(int index, HarmInfo harmInfo)
    {
        // Moves the entry at index toward the front past every smaller total, stopping at the
        // first one that is not smaller; e.g. totals [50, 30, 20] where the last rises to 45
        // become [50, 45, 30]. It only moves entries forward.
        for (int i = index; i > -1; i--)
        {
            if (_instance._harmInfos[i].num < harmInfo.num)
            {
                HarmInfo tempHarmInfo = _instance._harmInfos[i];
                _instance._harmInfos[i] = harmInfo;
                _instance._harmInfos[i + 1] = tempHarmInfo;
            }
            else
            {
                // At i == index the entry is compared with itself, so that case continues instead
                // of ending the scan.
                if (i != index)
                {
                    return;
                }
            }
        }
    }

    private void InsertHarm(HarmInfo harmInfo)
    {
        // Inserts before the first smaller total, so a tie lands after existing equal entries;
        // e.g. into [50, 30], 40 goes to index 1 and another 30 is appended.
        for (int i = 0; i < _instance._harmInfos.Count; i++)
        {
            if (_instance._harmInfos[i].num < harmInfo.num)
            {
                _instance._harmInfos.Insert(i, harmInfo);
                return;
            }
        }

        _instance._harmInfos.Add(harmInfo);
    }

    public void SetHarmInfo()
    {
        // Rows are filled only while the damage panel is open; Harm refreshes them when it opens.
        if (!harmObj.activeSelf)
        {
            return;
        }

        // One child row per rank up to harmList.childCount: entries past the row count are not
        // shown and rows without an entry are hidden. Each row needs an Image, a name Text and a
        // damage Text as its first three children, and damage is shown as a whole number.
        for (int i = 0; i < harmList.childCount; i++)
        {
            if (_instance._harmInfos.Count > i)
            {
                Transform child = harmList.GetChild(i);
                child.gameObject.SetActive(true);
                child.GetChild(0).GetComponent<Image>().sprite = _instance._harmInfos[i].figure.figure.header;
                child.GetChild(1).GetComponent<Text>().text = _instance._harmInfos[i].figure.figure.figureName;
                child.GetChild(2).GetComponent<Text>().text = _instance._harmInfos[i].num.ToString("F0");
            }
            else
            {
                harmList.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
