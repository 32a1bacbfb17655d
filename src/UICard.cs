/*
 * Runs a card draw panel. Each of three buttons spends a fixed amount of wood and fills four
 * result slots with figures drawn at random by quality odds. Each slot is marked with an upgrade
 * badge or a group badge, based on the figures already held in GameData.pushFigures.
 * Double-tapping a slot spends its coin price to raise the star level of the owned copy, or to add
 * the card to the backpack, and then closes the results. Hovering a slot shows its details through
 * UICardInfo. Init must run before any draw, because it creates the four-entry result array.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICard : UIBase, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Button cardBtn1;
    public Button cardBtn2;
    public Button cardBtn3;
    /// <summary>
    /// Container for the four result slots. It is shown by a draw and hidden again after a
    /// purchase.
    /// </summary>
    public GameObject cardRes;
    /// <summary>
    /// Result slot images. After a purchase, children 0 and 1 of each slot are hidden.
    /// </summary>
    public Image cardResBtn1;
    public Image cardResBtn2;
    public Image cardResBtn3;
    public Image cardResBtn4;

    /// <summary>
    /// Slot i holds draw i. The pointer handlers index it by the sibling index of the object under
    /// the pointer, so the slot objects must keep the same order.
    /// </summary>
    BackpackItem[] _cardRess;

    public Text figureCoin1;
    public Text figureCoin2;
    public Text figureCoin3;
    public Text figureCoin4;

    public GameObject upStart1;
    public GameObject upStart2;
    public GameObject upStart3;
    public GameObject upStart4;

    public GameObject group1;
    public GameObject group2;
    public GameObject group3;
    public GameObject group4;

    /// <summary>
    /// Time of the last tap on a slot that did not buy. A second tap within 0.5 s of it counts as a
    /// double tap.
    /// </summary>
    float _clickTime;

    public override void Disable()
    {

    }

    public override void Enable()
    {

    }

    public override void Init()
    {
        // Wood cost and odds rise together: 5, 20 and 50 wood map to the three probability tables
        // used below.
        cardBtn1.onClick.AddListener(delegate () { CardFunc1(5); });
        cardBtn2.onClick.AddListener(delegate () { CardFunc2(20); });
        cardBtn3.onClick.AddListener(delegate () { CardFunc3(50); });

        _cardRess = new BackpackItem[4];
    }

    void Start()
    {

    }

    /// <summary>
    /// Returns silently until FigureManager has loaded. Otherwise it charges the wood before
    /// drawing, so a draw always costs num.
    /// </summary>
    void CardFunc1(int num)
    {
        if (!FigureManager.loadComplete) return;
        if (num <= GameData.wood)
        {
            UIResources.CalWood(-num);

            cardRes.SetActive(true);
            // Arguments are percentage weights for N, R, SR and SSR. With 90, 10, 0, 0, a roll of
            // 1 to 10 gives R and every other roll gives N.
            FigureScriptableObject fso1 = PushCardRes(90, 10, 0, 0);
            FigureScriptableObject fso2 = PushCardRes(90, 10, 0, 0);
            FigureScriptableObject fso3 = PushCardRes(90, 10, 0, 0);
            FigureScriptableObject fso4 = PushCardRes(90, 10, 0, 0);

            cardResBtn1.sprite = fso1.header;
            cardResBtn2.sprite = fso2.header;
            cardResBtn3.sprite = fso3.header;
            cardResBtn4.sprite = fso4.header;

            // The backpack items are built here, but they are only pushed into the backpack when
            // the player later buys the slot.
            _cardRess[0] = new FigureBackpackItem(fso1);
            _cardRess[1] = new FigureBackpackItem(fso2);
            _cardRess[2] = new FigureBackpackItem(fso3);
            _cardRess[3] = new FigureBackpackItem(fso4);

            figureCoin1.text = fso1.coin.ToString();
            figureCoin2.text = fso2.coin.ToString();
            figureCoin3.text = fso3.coin.ToString();
            figureCoin4.text = fso4.coin.ToString();

            // A slot shows at most one badge. Group returns false whenever the upgrade badge is
            // on.
            bool start1 = UpStar(fso1);
            upStart1.SetActive(start1);
            group1.SetActive(Group(fso1, start1));

            bool start2 = UpStar(fso2);
            upStart2.SetActive(start2);
            group2.SetActive(Group(fso2, start2));

            bool start3 = UpStar(fso3);
            upStart3.SetActive(start3);
            group3.SetActive(Group(fso3, start3));

            bool start4 = UpStar(fso4);
            upStart4.SetActive(start4);
            group4.SetActive(Group(fso4, start4));
        }
        else
        {
            // Shows a hint with the required amount. No wood is spent on this path.
            UIHint.Show2(string.Format("木材不足{0}", num));
        }
    }

    void CardFunc2(int num)
    {
        if (!FigureManager.loadComplete) return;
        if (num <= GameData.wood)
        {
            UIResources.CalWood(-num);

            cardRes.SetActive(true);
            // With 55, 40, 5, 0, a roll of 1 to 5 gives SR, 6 to 45 gives R, and 46 to 100 gives
            // N.
            FigureScriptableObject fso1 = PushCardRes(55, 40, 5, 0);
            FigureScriptableObject fso2 = PushCardRes(55, 40, 5, 0);
            FigureScriptableObject fso3 = PushCardRes(55, 40, 5, 0);
            FigureScriptableObject fso4 = PushCardRes(55, 40, 5, 0);

            cardResBtn1.sprite = fso1.header;
            cardResBtn2.sprite = fso2.header;
            cardResBtn3.sprite = fso3.header;
            cardResBtn4.sprite = fso4.header;

            _cardRess[0] = new FigureBackpackItem(fso1);
            _cardRess[1] = new FigureBackpackItem(fso2);
            _cardRess[2] = new FigureBackpackItem(fso3);
            _cardRess[3] = new FigureBackpackItem(fso4);

            figureCoin1.text = fso1.coin.ToString();
            figureCoin2.text = fso2.coin.ToString();
            figureCoin3.text = fso3.coin.ToString();
            figureCoin4.text = fso4.coin.ToString();

            bool start1 = UpStar(fso1);
            upStart1.SetActive(start1);
            group1.SetActive(Group(fso1, start1));

            bool start2 = UpStar(fso2);
            upStart2.SetActive(start2);
            group2.SetActive(Group(fso2, start2));

            bool start3 = UpStar(fso3);
            upStart3.SetActive(start3);
            group3.SetActive(Group(fso3, start3));

            bool start4 = UpStar(fso4);
            upStart4.SetActive(start4);
            group4.SetActive(Group(fso4, start4));
        }
        else
        {
            UIHint.Show2(string.Format("木材不足{0}", num));
        }
    }

    void CardFunc3(int num)
    {
        if (!FigureManager.loadComplete) return;
        if (num <= GameData.wood)
        {
            UIResources.CalWood(-num);

            cardRes.SetActive(true);
            // With 20, 60, 17, 3, a roll of 1 to 3 gives SSR, 4 to 20 gives SR, 21 to 80 gives R,
            // and 81 to 100 gives N.
            FigureScriptableObject fso1 = PushCardRes(20, 60, 17, 3);
            FigureScriptableObject fso2 = PushCardRes(20, 60, 17, 3);
            FigureScriptableObject fso3 = PushCardRes(20, 60, 17, 3);
            FigureScriptableObject fso4 = PushCardRes(20, 60, 17, 3);

            cardResBtn1.sprite = fso1.header;
            cardResBtn2.sprite = fso2.header;
            cardResBtn3.sprite = fso3.header;
            cardResBtn4.sprite = fso4.header;

            _cardRess[0] = new FigureBackpackItem(fso1);
            _cardRess[1] = new FigureBackpackItem(fso2);
            _cardRess[2] = new FigureBackpackItem(fso3);
            _cardRess[3] = new FigureBackpackItem(fso4);

            figureCoin1.text = fso1.coin.ToString();
            figureCoin2.text = fso2.coin.ToString();
            figureCoin3.text = fso3.coin.ToString();
            figureCoin4.text = fso4.coin.ToString();

            bool start1 = UpStar(fso1);
            upStart1.SetActive(start1);
            group1.SetActive(Group(fso1, start1));

            bool start2 = UpStar(fso2);
            upStart2.SetActive(start2);
            group2.SetActive(Group(fso2, start2));

            bool start3 = UpStar(fso3);
            upStart3.SetActive(start3);
            group3.SetActive(Group(fso3, start3));

            bool start4 = UpStar(fso4);
            upStart4.SetActive(start4);
            group4.SetActive(Group(fso4, start4));
        }
        else
        {
            UIHint.Show2(string.Format("木材不足{0}", num));
        }
    }

    /// <summary>
    /// Buys the drawn card in slot index for its coin price. If coins are short, it only shows a
    /// hint and leaves the results open.
    /// </summary>
    void CardResFunc(int index)
    {
        FigureBackpackItem fbi = _cardRess[index] as FigureBackpackItem;
        if (GameData.coins >= fbi.figure.coin)
        {
            // An upgrade of an owned copy is tried first, and the card goes to the backpack only
            // if no upgrade happened. If the backpack push fails, the method returns before coins
            // are charged and the panel stays open.
            if (!UpStarFigure(fbi.figure))
            {
                if (!UIBackpack.Push(_cardRess[index], ItemType.Card))
                    return;
            }

            UIResources.CalCoin(-fbi.figure.coin);

            // One purchase closes the whole result set, so only one of the four drawn cards can be
            // bought per draw.
            cardRes.SetActive(false);
            cardResBtn1.transform.GetChild(0).gameObject.SetActive(false);
            cardResBtn1.transform.GetChild(1).gameObject.SetActive(false);
            cardResBtn2.transform.GetChild(0).gameObject.SetActive(false);
            cardResBtn2.transform.GetChild(1).gameObject.SetActive(false);
            cardResBtn3.transform.GetChild(0).gameObject.SetActive(false);
            cardResBtn3.transform.GetChild(1).gameObject.SetActive(false);
            cardResBtn4.transform.GetChild(0).gameObject.SetActive(false);
            cardResBtn4.transform.GetChild(1).gameObject.SetActive(false);

            upStart1.gameObject.SetActive(false);
            upStart2.gameObject.SetActive(false);
            upStart3.gameObject.SetActive(false);
            upStart4.gameObject.SetActive(false);

            group1.gameObject.SetActive(false);
            group2.gameObject.SetActive(false);
            group3.gameObject.SetActive(false);
            group4.gameObject.SetActive(false);
        }
        else
        {
            UIHint.Show2(string.Format("金币不足{0}", fbi.figure.coin));
        }
    }

    /// <summary>
    /// Maps one roll from 1 to 100 to a quality pool. Weights are summed from the last entry toward
    /// entry 1, and the first running total that reaches the roll picks the pool. Entry 0 is never
    /// read, so N gets whatever share is left.
    /// </summary>
    FigureScriptableObject PushCardRes(params int[] probability)
    {
        // The integer overload excludes the upper bound, so the roll lies in 1 to 100.
        int rand = Random.Range(1, 101);
        int total = 0;
        for (int i = probability.Length - 1; i > 0; i--)
        {
            total += probability[i];
            if (rand <= total)
            {
                if (i == 3)
                {
                    var data = FigureManager.GetRangeSSRCardBackpackItem();
                    return data;
                }
                if (i == 2)
                {
                    var data = FigureManager.GetRangeSRCardBackpackItem();
                    return data;
                }
                if (i == 1)
                {
                    var data = FigureManager.GetRangeRCardBackpackItem();
                    return data;
                }
                else
                {
                    var data = FigureManager.GetRangeNCardBackpackItem();
                    return data;
                }
            }
        }

        {
            // Reached when the roll exceeds the sum of entries 1 to 3, which gives N.
            var data = FigureManager.GetRangeNCardBackpackItem();
            return data;
        }
    }

    /// <summary>
    /// True only when the player already holds a figure with the same ID below level 3. Only the
    /// first matching entry in pushFigures is consulted.
    /// </summary>
    bool UpStar(FigureScriptableObject figure)
    {
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == figure.figureID)
            {
                return GameData.pushFigures[i].lv < 3;
            }
        }
        return false;
    }

    /// <summary>
    /// Upgrades the first held copy with the same ID that is still below level 3, and returns true.
    /// Copies at level 3 are skipped, so if all copies are at level 3 the caller treats the card as
    /// new.
    /// </summary>
    bool UpStarFigure(FigureScriptableObject figure)
    {
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == figure.figureID)
            {
                if (GameData.pushFigures[i].lv < 3)
                {
                    // The level is raised before the attribute roll, and ThreeStarSkill fires only
                    // on the upgrade that reaches exactly 3.
                    GameData.pushFigures[i].lv++;
                    UpStarAttribute(GameData.pushFigures[i]);
                    GameData.pushFigures[i].UpStar();
                    // Refreshes the figure info view only while it is visible, so the shown stats
                    // match the upgrade.
                    if (UIManager.GetUI("FigureInfo").gameObject.activeSelf)
                    {
                        UIFigureInfo.Show2(GameData.pushFigures[i]);
                    }
                    if (GameData.pushFigures[i].lv == 3)
                        GameData.pushFigures[i].ThreeStarSkill();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Adds random bonuses by quality. Bounds are inclusive of the first value and exclusive of the
    /// second, so N gives 10 to 20 per stat and SSR gives 100 to 200. Any other quality adds
    /// nothing.
    /// </summary>
    void UpStarAttribute(Figure figure)
    {
        int str = 0;
        int agi = 0;
        int intel = 0;
        switch (figure.figure.quality)
        {
            case Quality.N:
                str = Random.Range(10, 21);
                agi = Random.Range(10, 21);
                intel = Random.Range(10, 21);
                break;
            case Quality.R:
                str = Random.Range(30, 51);
                agi = Random.Range(30, 51);
                intel = Random.Range(30, 51);
                break;
            case Quality.SR:
                str = Random.Range(60, 101);
                agi = Random.Range(60, 101);
                intel = Random.Range(60, 101);
                break;
            case Quality.SSR:
                str = Random.Range(100, 201);
                agi = Random.Range(100, 201);
                intel = Random.Range(100, 201);
                break;
        }
        figure.strength += str;
        figure.agrle += agi;
        figure.intelligence += intel;
    }

    /// <summary>
    /// True when the drawn figure is not upgradable, some held figure lists its ID in groups, and
    /// no held figure has that ID. In other words, the draw would add a missing group member.
    /// </summary>
    bool Group(FigureScriptableObject figure, bool start)
    {
        if (start) return false;
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            for (int j = 0; j < GameData.pushFigures[i].figure.groups.Length; j++)
            {
                if (GameData.pushFigures[i].figure.groups[j] == figure.figureID)
                {
                    for (int k = 0; k < GameData.pushFigures.Count; k++)
                    {
                        if (GameData.pushFigures[k].figure.figureID == figure.figureID)
                            return false;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The object under the pointer is resolved through RayManager, not through eventData.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject button = RayManager.GetOnClickUIObj();
        // Only touch input can buy, so mouse clicks without a touch return here.
        if (Input.touchCount == 0)
            return;
        if (Input.GetTouch(0).tapCount > 0)
        {
            if (button != null)
            {
                if (button.name.Equals("CardRes"))
                {
                    int index = button.transform.GetSiblingIndex();
                    // The first tap only records the time. A tap within 0.5 s of it buys that
                    // slot.
                    if ((Time.time - _clickTime) < 0.5f)
                    {
                        CardResFunc(index);
                    }
                    else
                    {
                        _clickTime = Time.time;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the details of the drawn figure at the hovered slot's sibling index.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject button = RayManager.GetOnClickUIObj();
        if (button != null)
        {
            if (button.name.Equals("CardRes"))
            {
                int index = button.transform.GetSiblingIndex();
                UICardInfo.Show(((FigureBackpackItem)_cardRess[index]).figure);
            }
        }
    }

    /// <summary>
    /// Hides the card details as soon as the pointer leaves this panel.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        UIManager.Disable("CardInfo");
    }
}
