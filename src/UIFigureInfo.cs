/*
 * Drives the single detail panel for one placed figure. Show fills the portrait, name, stars,
 * attack and attribute texts and the equipment slots, while Show2 redraws them only when the given
 * figure shares the shown one's figureID. Equipment enters and leaves through Push and Pop, which
 * change the figure's items array, swap the slot icon and add or take back the item's stats
 * through WearEqui and UnfixEqui before redrawing. Pointer handlers turn a press on a slot into a
 * drag, or on a quick second press into an equipment popup, and hovering over a slot opens the
 * same popup. Selling pays coins back, changes population, puts the figure's group partners to
 * sleep and destroys the figure. Every static call goes through the instance stored by Init, so
 * Init must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIFigureInfo : UIBase, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Shared drag widget that OnPointerDown activates and starts with the slot's item, tagging the
    /// source as "FigureBackpack" with the slot index.
    /// </summary>
    public DragItem dragItem;

    public Image header; // 头像
    public Text figureName; // 名称
    public Text attack; // 攻击
    public Text strength; // 力量
    public Text agrle; // 敏捷
    public Text intelligence; // 智力
    /// <summary>
    /// Six slot images, indexed like the figure's items array; the pointer handlers take a slot's
    /// index from the clicked object's sibling order, so that order must match this array.
    /// </summary>
    public Image[] backpack; // 背包
    /// <summary>
    /// Shown on an open slot with no item; Pop also puts it back when a slot is emptied.
    /// </summary>
    public Sprite unlockImg; // 解锁图标
    /// <summary>
    /// Shown on slots past the count that the figure's quality allows, see SetBackpack.
    /// </summary>
    public Sprite lockImg; // 锁定图标
    /// <summary>
    /// Parent of the star objects toggled by SetStart, which reads its first three children.
    /// </summary>
    public Transform start;
    /// <summary>
    /// Its sprite is picked by SetMainAttribute from the three sprites below.
    /// </summary>
    public Image mainAttribute;
    public Sprite mainStrength;
    public Sprite mainAgrle;
    public Sprite mainIntelligence;

    public Button magicBtn; // 修魔按钮
    public Button fairyBtn; // 修仙按钮
    public Button moveBtn; // 布置按钮
    public Button sellBtn; // 卖出按钮
    public Button infoBtn; // 详细按钮
    public Button groupBtn; // 羁绊按钮

    /// <summary>
    /// Set by Init; every static method dereferences it without a check.
    /// </summary>
    private static UIFigureInfo _instance;
    /// <summary>
    /// Figure the panel shows: Show sets it, Show2 compares against it and SellFunc clears it to
    /// null.
    /// </summary>
    private Figure _curFigure;
    /// <summary>
    /// Time.time of the last press on an equipment slot, used to spot a second press within 0.5
    /// seconds.
    /// </summary>
    private float _clickTime;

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
        // Starts hidden; the instance is stored so the static methods can reach it.
        gameObject.SetActive(false);
        _instance = this;
        magicBtn.onClick.AddListener(MagicFunc);
        fairyBtn.onClick.AddListener(FairyFunc);
        moveBtn.onClick.AddListener(MoveFunc);
        sellBtn.onClick.AddListener(SellFunc);
        infoBtn.onClick.AddListener(InfoFunc);
        groupBtn.onClick.AddListener(GroupFunc);
    }

    private void MagicFunc()
    {

    }

    private void FairyFunc()
    {
        
    }

    private void MoveFunc()
    {
        // Moving the figure is handed to BuildPoint; the panel itself is left open and unchanged.
        BuildPoint.StartMoveFigure();
    }

    private void SellFunc()
    {
        // Refund is coin × level × a rate that drops with quality (N 0.8, R 0.7, SR 0.6, SSR 0.5),
        // truncated to int, and Population gets −1 to −4 by quality; e.g. an R figure with coin 15
        // at level 2 gives (int)(15 × 2 × 0.7) = 21 coins. A quality outside these four gets
        // neither.
        switch (_curFigure.figure.quality)
        {
            case Quality.N:
                UIResources.CalCoin((int)(_curFigure.figure.coin * _curFigure.lv * 0.8f));
                UIResources.Population(-1);
                break;
            case Quality.R:
                UIResources.CalCoin((int)(_curFigure.figure.coin * _curFigure.lv * 0.7f));
                UIResources.Population(-2);
                break;
            case Quality.SR:
                UIResources.CalCoin((int)(_curFigure.figure.coin * _curFigure.lv * 0.6f));
                UIResources.Population(-3);
                break;
            case Quality.SSR:
                UIResources.CalCoin((int)(_curFigure.figure.coin * _curFigure.lv * 0.5f));
                UIResources.Population(-4);
                break;
        }

        // Removed from the placed list before DormancyGroup runs, so that scan only touches the
        // other placed figures.
        GameData.pushFigures.Remove(_curFigure);
        _curFigure.Sell();
        DormancyGroup(_curFigure);
        // The object is destroyed and the panel hidden, since the shown figure no longer exists.
        Destroy(_curFigure.gameObject);
        _curFigure = null;
        gameObject.SetActive(false);
    }

    private void InfoFunc()
    {
        // The info and group buttons open secondary panels for the figure currently shown.
        UIFigureInfoPlane.Show(_curFigure);
    }

    private void GroupFunc()
    {
        UIGroupPlane.Show(_curFigure);
    }

    /// <summary>
    /// Returns the figure on display, or null before any Show and after a sale.
    /// </summary>
    public static Figure GetCurFigure()
    {
        return _instance._curFigure;
    }

    /// <summary>
    /// Puts an equipment item into slot targetIndex of the shown figure; the item must be an
    /// EquiBackpackItem, since its icon is read right after the cast. Stats are applied by WearEqui
    /// and the panel is redrawn.
    /// </summary>
    public static void Push(BackpackItem item, int targetIndex)
    {
        EquiBackpackItem equiBackpackItem = item as EquiBackpackItem;
        _instance._curFigure.items[targetIndex] = item;
        _instance.backpack[targetIndex].sprite = equiBackpackItem.equi.icon; // 图标
        _instance.WearEqui(_instance._curFigure, equiBackpackItem);
        UIFigureInfo.Show2(_instance._curFigure);
    }

    public static void Pop(int index)
    {
        // UnfixEqui runs before the slot is cleared because it reads the item's stats from that
        // slot.
        _instance.UnfixEqui(_instance._curFigure, (EquiBackpackItem)_instance._curFigure.items[index]);
        _instance._curFigure.items[index] = null;
        _instance.backpack[index].sprite = _instance.unlockImg;
        UIFigureInfo.Show2(_instance._curFigure);
    }

    /// <summary>
    /// Adds the item's three base attributes, then one typed bonus chosen by equiType; Cooling is
    /// subtracted, so equipment lowers the value that UIFigureInfoPlane shows as 1 − cooling.
    /// UnfixEqui must undo exactly these changes, so any case added here needs its mirror there.
    /// </summary>
    private void WearEqui(Figure figure, EquiBackpackItem equi)
    {
        figure.strength += equi.equi.strength;
        figure.agrle += equi.equi.agrle;
        figure.intelligence += equi.equi.intelligence;


        switch (equi.equiType)
        {
            case EquiType.AttackNum:
                // The cast truncates typeValue, e.g. 2.9 adds 2; UnfixEqui truncates the same way,
                // so the pair cancels out.
                figure.addAttackNum += (int)equi.typeValue;
                break;
            case EquiType.AttackSpeed:
                figure.otherAttackSpeed += equi.typeValue;
                break;
            case EquiType.Physical1:
                figure.physical1 += equi.typeValue;
                break;
            case EquiType.Strength:
                figure.addStrengthNum += (int)equi.typeValue;
                break;
            case EquiType.Agile:
                figure.addAgrleNum += (int)equi.typeValue;
                break;
            case EquiType.Intelligence:
                figure.addIntelligenceNum += (int)equi.typeValue;
                break;
            case EquiType.Physical2:
                figure.physical2 += equi.typeValue;
                break;
            case EquiType.Physical3:
                figure.physical3 += equi.typeValue;
                break;
            case EquiType.Magic1:
                figure.magic1 += equi.typeValue;
                break;
            case EquiType.Magic2:
                figure.magic2 += equi.typeValue;
                break;
            case EquiType.Magic3:
                figure.magic3 += equi.typeValue;
                break;
            case EquiType.Cooling:
                figure.cooling -= equi.typeValue;
                break;
        }

        // Derived attack values are recalculated from the updated fields before the panel is
        // redrawn.
        figure.attackNum = figure.CalculateAttackNum(figure.figure);
        figure.CalculateAttackSpeed(100);
        UIFigureInfo.Show2(_instance._curFigure);
    }

    /// <summary>
    /// Exact inverse of WearEqui: each field moves by the same amount in the opposite direction,
    /// cooling included, so wearing and then removing an item restores the figure's numbers.
    /// </summary>
    private void UnfixEqui(Figure figure, EquiBackpackItem equi)
    {
        figure.strength -= equi.equi.strength;
        figure.agrle -= equi.equi.agrle;
        figure.intelligence -= equi.equi.intelligence;

        switch (equi.equiType)
        {
            case EquiType.AttackNum:
                figure.addAttackNum -= (int)equi.typeValue;
                break;
            case EquiType.AttackSpeed:
                figure.otherAttackSpeed -= equi.typeValue;
                break;
            case EquiType.Strength:
                figure.addStrengthNum -= (int)equi.typeValue;
                break;
            case EquiType.Agile:
                figure.addAgrleNum -= (int)equi.typeValue;
                break;
            case EquiType.Intelligence:
                figure.addIntelligenceNum -= (int)equi.typeValue;
                break;
            case EquiType.Physical1:
                figure.physical1 -= equi.typeValue;
                break;
            case EquiType.Physical2:
                figure.physical2 -= equi.typeValue;
                break;
            case EquiType.Physical3:
                figure.physical3 -= equi.typeValue;
                break;
            case EquiType.Magic1:
                figure.magic1 -= equi.typeValue;
                break;
            case EquiType.Magic2:
                figure.magic2 -= equi.typeValue;
                break;
            case EquiType.Magic3:
                figure.magic3 -= equi.typeValue;
                break;
            case EquiType.Cooling:
                figure.cooling += equi.typeValue;
                break;
        }

        figure.attackNum = figure.CalculateAttackNum(figure.figure);
        figure.CalculateAttackSpeed(100);
        UIFigureInfo.Show2(_instance._curFigure);
    }

    /// <summary>
    /// Opens the panel for figure and makes it the current one unconditionally, then redraws every
    /// element; SetBackpack reads _curFigure, so it has to be set first.
    /// </summary>
    public static void Show(Figure figure) // 显示
    {
        _instance.gameObject.SetActive(true);
        _instance._curFigure = figure;
        FigureScriptableObject f = figure.figure;
        _instance.SetHeader(f.header);
        _instance.SetName(f.figureName);
        _instance.SetStart(figure.lv);
        _instance.SetAttack(figure);
        _instance.SetStrength(figure);
        _instance.SetAgrle(figure);
        _instance.SetMainAttribute(f.mainAttribute);
        _instance.SetIntelligence(figure);
        _instance.SetBackpack(f.quality);
    }

    /// <summary>
    /// Refresh path for code that changes a figure's stats: the panel is always activated, but
    /// nothing is redrawn unless figure has the shown figure's figureID. It reads _curFigure, so a
    /// figure must have been shown before.
    /// </summary>
    public static void Show2(Figure figure) // 显示
    {
        _instance.gameObject.SetActive(true);

        if (_instance._curFigure.figure.figureID != figure.figure.figureID)
        {
            return;
        }

        _instance._curFigure = figure;
        FigureScriptableObject f = figure.figure;
        _instance.SetHeader(f.header);
        _instance.SetName(f.figureName);
        _instance.SetStart(figure.lv);
        _instance.SetAttack(figure);
        _instance.SetStrength(figure);
        _instance.SetAgrle(figure);
        _instance.SetMainAttribute(f.mainAttribute);
        _instance.SetIntelligence(figure);
        _instance.SetBackpack(f.quality);
    }

    private void SetHeader(Sprite sprite)
    {
        header.sprite = sprite;
    }

    private void SetName(string name)
    {
        figureName.text = name;
    }

    private void SetStart(int lv)
    {
        // Lights the first lv of three stars: lv 2 shows children 0 and 1 and hides 2; lv 0 or
        // less hides all of them, 3 or more shows all of them.
        for (int i = 0; i < 3; i++)
        {
            if (i < lv)
            {
                start.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                start.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Attack is shown as a range with equal ends, e.g. 12-12, followed by a green +bonus only when
    /// addAttackNum is positive; the three attribute setters below follow the same pattern.
    /// </summary>
    private void SetAttack(Figure figure)
    {
        if (figure.addAttackNum > 0)
        {
            attack.text = $"{figure.attackNum}-{figure.attackNum} <color=#00FF00>+{figure.addAttackNum}</color>";
        }
        else
        {
            attack.text = $"{figure.attackNum}-{figure.attackNum}";
        }
    }

    private void SetStrength(Figure figure)
    {
        if (figure.addStrengthNum > 0)
        {
            strength.text = $"{figure.strength} <color=#00FF00>+{figure.addStrengthNum}</color>";
        }
        else
        {
            strength.text = $"{figure.strength}";
        }
    }

    private void SetAgrle(Figure figure)
    {
        if (figure.addAgrleNum > 0)
        {
            agrle.text = $"{figure.agrle} <color=#00FF00>+{figure.addAgrleNum}</color>";
        }
        else
        {
            agrle.text = $"{figure.agrle}";
        }
    }

    private void SetIntelligence(Figure figure)
    {
        if (figure.addIntelligenceNum > 0)
        {
            intelligence.text = $"{figure.intelligence} <color=#00FF00>+{figure.addIntelligenceNum}</color>";
        }
        else
        {
            intelligence.text = $"{figure.intelligence}";
        }
    }

    private void SetMainAttribute(MainAttribute attribute)
    {
        switch (attribute)
        {
            case MainAttribute.Strength:
                mainAttribute.sprite = mainStrength;
                break;
            case MainAttribute.Agrle:
                mainAttribute.sprite = mainAgrle;
                break;
            case MainAttribute.Intelligence:
                mainAttribute.sprite = mainIntelligence;
                break;
        }
    }

    /// <summary>
    /// Open slot count comes from quality: SSR 6, SR 5, R 4, N 3. Open slots show their item's
    /// icon, or unlockImg when empty, and the rest show lockImg. The items array needs an entry for
    /// each open slot, and each non-null item must be an EquiBackpackItem.
    /// </summary>
    private void SetBackpack(Quality figureQuality)
    {
        switch (figureQuality)
        {
            case Quality.SSR:
                for (int i = 0; i < 6; i++)
                {
                    if (_curFigure.items[i] == null)
                    {
                        backpack[i].sprite = unlockImg;
                    }
                    else
                    {
                        backpack[i].sprite = (_curFigure.items[i] as EquiBackpackItem).equi.icon;
                    }
                }
                break;
            case Quality.SR:
                for (int i = 0; i < 6; i++)
                {
                    if (i < 5)
                    {
                        if (_curFigure.items[i] == null)
                        {
                            backpack[i].sprite = unlockImg;
                        }
                        else
                        {
                            backpack[i].sprite = (_curFigure.items[i] as EquiBackpackItem).equi.icon;
                        }
                    }
                    else
                    {
                        backpack[i].sprite = lockImg;
                    }
                }
                break;
            case Quality.R:
                for (int i = 0; i < 6; i++)
                {
                    if (i < 4)
                    {
                        if (_curFigure.items[i] == null)
                        {
                            backpack[i].sprite = unlockImg;
                        }
                        else
                        {
                            backpack[i].sprite = (_curFigure.items[i] as EquiBackpackItem).equi.icon;
                        }
                    }
                    else
                    {
                        backpack[i].sprite = lockImg;
                    }
                }
                break;
            case Quality.N:
                for (int i = 0; i < 6; i++)
                {
                    if (i < 3)
                    {
                        if (_curFigure.items[i] == null)
                        {
                            backpack[i].sprite = unlockImg;
                        }
                        else
                        {
                            backpack[i].sprite = (_curFigure.items[i] as EquiBackpackItem).equi.icon;
                        }
                    }
                    else
                    {
                        backpack[i].sprite = lockImg;
                    }
                }
                break;
        }

        
    }

    /// <summary>
    /// Runs only for a figure whose group bonus is active. Each placed figure whose figureID,
    /// widened to long, matches an entry in the sold figure's groups gets activeGroup cleared and
    /// Dormancy called.
    /// </summary>
    private void DormancyGroup(Figure figure)
    {
        if (figure.activeGroup == false)
        {
            return;
        }

        int m = figure.figure.groups.Length;
        int j = 0;

        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            for (int k = 0; k < figure.figure.groups.Length; k++)
            {
                if ((long)GameData.pushFigures[i].figure.figureID == figure.figure.groups[k])
                {
                    GameData.pushFigures[i].activeGroup = false;
                    GameData.pushFigures[i].Dormancy();
                    // j counts matches across all placed figures; once it equals the number of
                    // group entries, the inner scan over groups stops.
                    j++;
                    if (j == m)
                    {
                        break;
                    }
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The object under the pointer comes from RayManager, not from eventData, and only objects
        // named "FigureBackpackItem" react.
        GameObject onClickObj = RayManager.GetOnClickUIObj();

        if (onClickObj != null)
        {
            if (onClickObj.name.Equals("FigureBackpackItem"))
            {
                int index = onClickObj.transform.GetSiblingIndex();

                // A second press within 0.5 seconds opens the equipment popup instead of starting
                // a drag; e.g. presses at 3.2 s and 3.5 s differ by 0.3 s and open it.
                if (Time.time - _clickTime < 0.5f)
                {
                    if (_curFigure.items.Length > index && _curFigure.items[index] != null && _curFigure.items[index].itemType == ItemType.Equipment)
                    {
                        UIEquiInfoPlane.Show((EquiBackpackItem)_curFigure.items[index]);
                    }
                }
                else
                {
                    // Any non-empty slot can be dragged, whatever its item type; the drag widget
                    // is enabled before StartDrag.
                    if(_curFigure.items.Length > index && _curFigure.items[index] != null)
                    {
                        dragItem.gameObject.SetActive(true);
                        dragItem.StartDrag(_curFigure.items[index], "FigureBackpack", index);
                    }
                }

                // Updated on every slot press, so three quick presses count as two double presses.
                _clickTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Hovering shows the same popup as a double press, but only for equipment items.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject onClickObj = RayManager.GetOnClickUIObj();

        if (onClickObj != null)
        {
            if (onClickObj.name.Equals("FigureBackpackItem"))
            {
                int index = onClickObj.transform.GetSiblingIndex();
                if (_curFigure.items.Length > index && _curFigure.items[index] != null && _curFigure.items[index].itemType == ItemType.Equipment)
                {
                    UIEquiInfoPlane.Show((EquiBackpackItem)_curFigure.items[index]);
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the panel hides the popup by name through UIManager, whichever handler opened
        // it.
        UIManager.Disable("EquiInfoPlane");
    }
}
