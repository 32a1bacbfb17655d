/*
 * Ten-slot backpack UI kept as a static singleton. Init sets _instance and the slot array, and the
 * static Push, Pop and GetBackpackItems methods let other screens read and change slots. Each
 * change also updates the matching Image in backpackItemsBox. The synthesize button merges two
 * equal-quality non-SSR equipment items into one random piece of the next quality with a rolled
 * bonus. Touch handlers start a drag on a single tap and, on a double tap of a card, star up the
 * placed unit with the same figureID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBackpack : UIBase, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Set in Init; every static method goes through it, so Init must run before any Push, Pop or
    /// GetBackpackItems call.
    /// </summary>
    private static UIBackpack _instance;

    /// <summary>
    /// A null slot is empty. Index i matches backpackItemsBox[i] and the i-th sibling slot object.
    /// </summary>
    BackpackItem[] _backpackItems;

    float _clickTime;
    public Button synthetic;
    public DragItem dragItem;
    public Sprite nullBox;
    /// <summary>
    /// Slot images indexed like _backpackItems: Push shows the item's sprite and Pop shows nullBox.
    /// </summary>
    public Image[] backpackItemsBox;

    public override void Disable()
    {  
        
    }

    public override void Enable()
    {
        
    }

    public override void Init()
    {
        _instance = this;
        _backpackItems = new BackpackItem[10];
    }

    private void Start()
    {
        synthetic.onClick.AddListener(Synthetic);
    }

    #region 合成
    /// <summary>
    /// Scans pairs i&lt;j in slot order and merges only the first equipment pair of equal quality,
    /// so one click makes at most one merge. Example: N in slot 0, R in slot 2 and N in slot 5
    /// merges slots 0 and 5.
    /// </summary>
    private void Synthetic()
    {    
        for (int i = 0; i < _backpackItems.Length; i++)
        {
            BackpackItem item = _backpackItems[i];
            if (item != null && item.itemType == ItemType.Equipment)
            {
                EquiBackpackItem equi = item as EquiBackpackItem;
                // SSR items are skipped because there is no higher quality to produce.
                if (equi.equi.quality == Quality.SSR)
                {
                    continue;
                }
                for (int j = i + 1; j < _backpackItems.Length; j++)
                {
                    BackpackItem item2 = _backpackItems[j];
                    if (item2 != null && item2.itemType == ItemType.Equipment)
                    {
                        EquiBackpackItem equi2 = item2 as EquiBackpackItem;
                        if (equi.equi.quality == equi2.equi.quality)
                        {
                            BackpackItem newEqui = GetNewEqui(equi, equi2);
                            if (newEqui != null)
                            {
                                // Both slots are emptied before Push, so the new item always finds
                                // room and lands in the lowest empty slot, which may come before
                                // i.
                                Pop(i); Pop(j);
                                Push(newEqui);
                                return;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds an EquiBackpackItem from a random equiPool asset one quality above equi1, with a
    /// random EquiType and a value from GetEquiTypeValue at that new quality. Returns null for SSR.
    /// </summary>
    public BackpackItem GetNewEqui(EquiBackpackItem equi1, EquiBackpackItem equi2)
    {
        if (equi1.equi.quality == Quality.SSR)
        {
            return null;
        }

        List<EquiScriptableObject> equis = new List<EquiScriptableObject>();
        // The next quality is the enum's next integer value.
        Quality quality = (Quality)((int)equi1.equi.quality + 1);
        foreach (KeyValuePair<string, EquiScriptableObject> item in EquiManager.equiPool)
        {
            Debug.Log(string.Format("{0}-{1}", item.Value.quality, quality));
            if (item.Value.quality == quality) //品质相同
            {
                equis.Add(item.Value);
            }
        }
        int random = UnityEngine.Random.Range(0, equis.Count);
        EquiBackpackItem targetEqui = new EquiBackpackItem(equis[random]);
        // Draws the bonus type by counting the enum's names, which takes its values to run from 0
        // to count minus 1.
        targetEqui.equiType = (EquiType)UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(EquiType)).Length);
        targetEqui.typeValue = GetEquiTypeValue(targetEqui, targetEqui.equiType);
        return targetEqui;
    }
    #endregion

    #region 背包
    /// <summary>
    /// Puts the item in the lowest empty slot and shows its sprite; the item's own itemType picks
    /// the cast. When all ten slots are full, it shows a hint and returns false without changing
    /// anything.
    /// </summary>
    public static bool Push(BackpackItem item)
    {
        int index = 0;
        bool result = true;

        // result stays true only when no null slot is found.
        for (int i = 0; i < _instance._backpackItems.Length; i++)
        {
            if (_instance._backpackItems[i] == null)
            {
                index = i;
                result = false;
                break;
            }
        }

        if (result)
        {
            UIHint.Show2("背包已满");
            return false;
        }

        switch (item.itemType)
        {
            case ItemType.Equipment:
                EquiBackpackItem equi = item as EquiBackpackItem;
                equi.itemType = ItemType.Equipment;
                _instance._backpackItems[index] = equi;
                _instance.backpackItemsBox[index].sprite = equi.equi.icon;
                break;
            case ItemType.Card:
                FigureBackpackItem card = item as FigureBackpackItem;
                card.itemType = ItemType.Card;
                _instance._backpackItems[index] = card;
                _instance.backpackItemsBox[index].sprite = card.figure.header;
                break;
        }

        return true;
    }
    /// <summary>
    /// Overwrites slot targetIndex, whatever it holds, with no full-backpack check.
    /// </summary>
    public static void Push(BackpackItem item, int targetIndex)
    {
        switch (item.itemType)
        {
            case ItemType.Equipment:
                EquiBackpackItem equi = item as EquiBackpackItem;
                equi.itemType = ItemType.Equipment;
                _instance._backpackItems[targetIndex] = equi;
                _instance.backpackItemsBox[targetIndex].sprite = equi.equi.icon;

                break;
            case ItemType.Card:
                FigureBackpackItem card = item as FigureBackpackItem;
                card.itemType = ItemType.Card;
                _instance._backpackItems[targetIndex] = card;
                _instance.backpackItemsBox[targetIndex].sprite = card.figure.header;
                break;
        }
    }
    /// <summary>
    /// Same as Push(item), but the itemType argument chooses the cast and is written onto the item,
    /// so the item's real class must match it.
    /// </summary>
    public static bool Push(BackpackItem item, ItemType itemType)
    {
        int index = 0;
        bool result = true;

        for (int i = 0; i < _instance._backpackItems.Length; i++)
        {
            if (_instance._backpackItems[i] == null)
            {
                index = i;
                result = false;
                break;
            }
        }

        if (result)
        {
            UIHint.Show2("背包已满");
            return false;
        }

        switch (itemType)
        {
            case ItemType.Equipment:
                EquiBackpackItem equi = item as EquiBackpackItem;
                equi.itemType = ItemType.Equipment;
                _instance._backpackItems[index] = equi;
                _instance.backpackItemsBox[index].sprite = equi.equi.icon;
                break;
            case ItemType.Card:
                FigureBackpackItem card = item as FigureBackpackItem;
                card.itemType = ItemType.Card;
                _instance._backpackItems[index] = card;
                _instance.backpackItemsBox[index].sprite = card.figure.header;
                break;
        }

        return true;
    }
    /// <summary>
    /// Overwrites slot targetIndex using the given type, and always returns true.
    /// </summary>
    public static bool Push(BackpackItem item, ItemType itemType, int targetIndex)
    {
        switch (itemType)
        {
            case ItemType.Equipment:
                EquiBackpackItem equi = item as EquiBackpackItem;
                equi.itemType = ItemType.Equipment;
                _instance._backpackItems[targetIndex] = equi;
                _instance.backpackItemsBox[targetIndex].sprite = equi.equi.icon;
                break;
            case ItemType.Card:
                FigureBackpackItem card = item as FigureBackpackItem;
                card.itemType = ItemType.Card;
                _instance._backpackItems[targetIndex] = card;
                _instance.backpackItemsBox[targetIndex].sprite = card.figure.header;
                break;
        }

        return true;
    }
    /// <summary>
    /// Empties a slot and shows nullBox, whether or not the slot held anything.
    /// </summary>
    public static void Pop(int index)
    {
        _instance._backpackItems[index] = null;
        _instance.backpackItemsBox[index].sprite = _instance.nullBox;
    }
    /// <summary>
    /// Returns the live slot array, so callers see later Push and Pop changes.
    /// </summary>
    public static BackpackItem[] GetBackpackItems()
    {
        return _instance._backpackItems;
    }
    #endregion

    #region 升级
    /// <summary>
    /// Upgrades the first placed unit with this figureID that is below level 3: raises its level,
    /// adds random stats, calls UpStar, refreshes an open info panel, and calls ThreeStarSkill on
    /// reaching level 3. Returns false when no such unit exists, and the card is then kept.
    /// </summary>
    private bool UpStarFigure(FigureScriptableObject figure)
    {
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == figure.figureID && GameData.pushFigures[i].lv < 3)
            {
                GameData.pushFigures[i].lv++; //升级属性加1
                UpStarAttribute(GameData.pushFigures[i]); //加属性
                GameData.pushFigures[i].UpStar();
                if (UIManager.GetUI("FigureInfo").gameObject.activeSelf)
                {
                    UIFigureInfo.Show2(GameData.pushFigures[i]);
                }
                if(GameData.pushFigures[i].lv == 3)  //三星激活技能
                {
                    GameData.pushFigures[i].ThreeStarSkill();
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Adds a random bonus to each of the three stats, with the range set by the unit's quality.
    /// Unity's int Random.Range excludes the upper bound, so N gives 10–20 and SSR 100–200 per
    /// stat.
    /// </summary>
    private void UpStarAttribute(Figure figure)
    {
        int strength = 0;
        int agile = 0;
        int intelligence = 0;
        switch (figure.figure.quality)
        {
            case Quality.N:
                {
                    strength = UnityEngine.Random.Range(10, 21);
                    agile = UnityEngine.Random.Range(10, 21);
                    intelligence = UnityEngine.Random.Range(10, 21);
                    break;
                }
            case Quality.R:
                {
                    strength = UnityEngine.Random.Range(30, 51);
                    agile = UnityEngine.Random.Range(30, 51);
                    intelligence = UnityEngine.Random.Range(30, 51);
                    break;
                }
            case Quality.SR:
                {
                    strength = UnityEngine.Random.Range(60, 101);
                    agile = UnityEngine.Random.Range(60, 101);
                    intelligence = UnityEngine.Random.Range(60, 101);
                    break;
                }
            case Quality.SSR:
                {
                    strength = UnityEngine.Random.Range(100, 201);
                    agile = UnityEngine.Random.Range(100, 201);
                    intelligence = UnityEngine.Random.Range(100, 201);
                    break;
                }
        }
        figure.strength += strength;
        figure.agrle += agile;
        figure.intelligence += intelligence;
    }
    /// <summary>
    /// Rolls a float bonus for the type, with the range scaled by qualityIndex. Example: with
    /// qualityIndex 2, AttackNum rolls between 40 and 80, and Cooling between 0.02 and 0.04.
    /// </summary>
    private float GetEquiTypeValue(EquiBackpackItem equi, EquiType equiType)
    {
        float value = 0;
        float qualityIndex = (int)equi.equi.quality + 1; //品质越高随机到的值越大 N为1
        switch (equiType)
        {
            case EquiType.AttackNum:
                {
                    value = UnityEngine.Random.Range(20f * qualityIndex, 40 * qualityIndex);
                    break;
                }
            case EquiType.AttackSpeed:
                {
                    value = UnityEngine.Random.Range(10f * qualityIndex, 20 * qualityIndex);
                    break;
                }
            case EquiType.Strength:
                {
                    value = UnityEngine.Random.Range(20f * qualityIndex, 40 * qualityIndex);
                    break;
                }
            case EquiType.Agile:
                {
                    value = UnityEngine.Random.Range(20f * qualityIndex, 40 * qualityIndex);
                    break;
                }
            case EquiType.Intelligence:
                {
                    value = UnityEngine.Random.Range(20f * qualityIndex, 40 * qualityIndex);
                    break;
                }
            case EquiType.Physical1:
                {
                    value = UnityEngine.Random.Range(0.05f * qualityIndex, 0.1f * qualityIndex);
                    break;
                }
            case EquiType.Physical2:
                {
                    value = UnityEngine.Random.Range(0.02f * qualityIndex, 0.04f * qualityIndex);
                    break;
                }
            case EquiType.Physical3:
                {
                    value = UnityEngine.Random.Range(0.1f * qualityIndex, 0.2f * qualityIndex);
                    break;
                }
            case EquiType.Magic1:
                {
                    value = UnityEngine.Random.Range(0.05f * qualityIndex, 0.1f * qualityIndex);
                    break;
                }
            case EquiType.Magic2:
                {
                    value = UnityEngine.Random.Range(0.02f * qualityIndex, 0.04f * qualityIndex);
                    break;
                }
            case EquiType.Magic3:
                {
                    value = UnityEngine.Random.Range(0.1f * qualityIndex, 0.2f * qualityIndex);
                    break;
                }
            case EquiType.Cooling:
                {
                    value = UnityEngine.Random.Range(0.01f * qualityIndex, 0.02f * qualityIndex);
                    break;
                }
        }

        return value;
    }
    #endregion

    #region 鼠标事件
    /// <summary>
    /// Returns unless a touch is active and reads only the first touch. The clicked object's
    /// sibling index is the slot index, so slot objects must stay in slot order under their parent.
    /// </summary>
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        GameObject go = RayManager.GetOnClickUIObj();

        if (Input.touchCount == 0)
        {
            return;
        }
        if (go != null && go.name.Equals("BackpackItem"))
        {
            int index = go.transform.GetSiblingIndex();
            if (_backpackItems[index] != null)
            {
                if (Input.touchCount > 0)
                {
                    Touch touch = Input.GetTouch(0);
                    // A tapCount above 1 is a double tap. A card is removed only if UpStarFigure
                    // found a unit to upgrade; equipment does nothing here.
                    if (touch.tapCount > 1)
                    {
                        if (_backpackItems[index].itemType == ItemType.Card)
                        {
                            FigureBackpackItem figure = (FigureBackpackItem)_backpackItems[index];
                            if (UpStarFigure(figure.figure))
                            {
                                Pop(index);
                            }
                        }
                    }
                    else if (touch.tapCount > 0)
                    {
                        // A single tap starts dragging from this slot and stops camera movement;
                        // the slot itself is left as it is here.
                        dragItem.gameObject.SetActive(true);
                        dragItem.StartDrag(_backpackItems[index], "Backpack", index);
                        GameCamera.canMove = false;
                    }
                }             
            }
        }
    }
    /// <summary>
    /// Shows the equipment info panel when hovering over an equipment slot; cards show nothing.
    /// </summary>
    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        GameObject go = RayManager.GetOnClickUIObj();
        if (go != null && go.name.Equals("BackpackItem"))
        {
            int index = go.transform.GetSiblingIndex();
            if (_backpackItems[index] != null && _backpackItems[index].itemType == ItemType.Equipment)
            {
                UIEquiInfoPlane.Show((EquiBackpackItem)_backpackItems[index]);
            }
        }
    }
    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Hides the panel on any exit, even if none was shown.
        UIManager.Disable("EquiInfoPlane");
    }
    #endregion
}

/// <summary>
/// Backpack wrapper for a unit card. coin is half the asset's coin value by integer division, so 5
/// becomes 2.
/// </summary>
public class FigureBackpackItem : BackpackItem
{
    public FigureScriptableObject figure;

    public FigureBackpackItem(FigureScriptableObject figure)
    {
        this.figure = figure;
        coin = figure.coin / 2;
    }
}

/// <summary>
/// Backpack wrapper for equipment. equiType and typeValue hold the rolled bonus that GetNewEqui
/// fills, and coin is half the asset's value rounded down.
/// </summary>
public class EquiBackpackItem : BackpackItem
{
    public EquiScriptableObject equi;
    public EquiType equiType;
    public float typeValue;

    public EquiBackpackItem(EquiScriptableObject equi)
    {
        this.equi = equi;
        coin = equi.coin / 2;
    }
}
