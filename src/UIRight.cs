/*
 * Runs the right-hand panel with two features. The challenge buttons spend coins and wood to spawn
 * one boss-style enemy each; challenges must be taken in order, once each. The store opens from
 * wave 10. Its first opening starts a 30-second loop that rerolls four random N or R equipment
 * offers. Hovering an offer shows its info panel, leaving hides it, and a double tap buys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIRight : UIBase, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// _curPopulation counts challenges already started and is also the index of the only challenge
    /// allowed next.
    /// </summary>
    private int _curPopulation;
    private int _maxPopulation;
    // 挑战
    public Text timeText;
    public Button challenge;
    public GameObject challengeBox;
    public Button challenge1;
    public Button challenge2;
    public Button challenge3;
    public Button challenge4;
    public Button skip;
    // 商店
    private BackpackItem[] _buyItems;
    private float _clickTime;
    /// <summary>
    /// Set on the first opening so only one refresh loop is ever started.
    /// </summary>
    private bool _storeState;
    public Sprite none;
    public Button store;
    public GameObject storeBox;
    public Transform storeEqui;
    public Transform equiCoin;

    public override void Disable() { }

    public override void Enable() { }

    public override void Init() {
        _curPopulation = 0;
        _maxPopulation = 3;
        _buyItems = new BackpackItem[4];
    }

    private void Awake() {
        challenge.onClick.AddListener(Challenge);
        challenge1.onClick.AddListener(() => {
            // Arguments: order index, coin cost, wood cost, enemy key, then hp, coin, wood,
            // population and speed, passed unchanged to CheckpointManager.CreateOneEnemy.
            ChallengeDiff(0, 500, 50, "BullKing", 2222, 0, 0, 5, 1);
        });
        challenge2.onClick.AddListener(() => {
            ChallengeDiff(1, 2000, 100, "Monster", 11111, 0, 0, 5, 1.5f);
        });
        challenge3.onClick.AddListener(() => {
            ChallengeDiff(2, 10000, 500, "CrabMonsterEnemy", 55555, 0, 0, 5, 5);
        });
        // 测试
        challenge4.onClick.AddListener(() => {
            ChallengeDiff(3, 500, 50, "BullKing", 500, 0, 0, 5, 1);
        });

        skip.onClick.AddListener(Skip);

        store.onClick.AddListener(Store);
    }

    private void Start() {
    }

    private void Update() {

    }

    #region 挑战

    private void Challenge() {
        challengeBox.SetActive(!challengeBox.activeSelf);
    }

    private void ChallengeDiff(int index, int needCoin, int needWood, string key,
        float hp, int coin, int wood, int population, float speed) {
        // Example: after two challenges the counter is 2. Index 0 or 1 reports already done, index
        // 3 asks for the earlier one, and only index 2 proceeds.
        if (_curPopulation > index) {
            UIHint.Show2("已挑战"); return;
        }
        if (index > _curPopulation) {
            UIHint.Show2("请完成前面的挑战"); return;
        }
        // The box closes even when the cost check below fails.
        challengeBox.SetActive(false);
        if (GameData.coins >= needCoin && GameData.wood >= needWood) {
            // The counter advances only once both costs are met, so a failed attempt can be
            // retried.
            _curPopulation++;
            UIResources.CalCoin(-needCoin);
            UIResources.CalWood(-needWood);
            CheckpointManager.CreateOneEnemy(key, hp, coin, wood, population, speed);
        } else {
            UIHint.Show2($"金币不足{needCoin}或木材不足{needWood}");
        }
    }

    private void Skip() {
        UIHint.Show2("芜湖起飞，别翻车了噢~~");
        CheckpointManager.Skip();
    }

    #endregion

    #region 商店

    private void Store() {
        if (CheckpointManager.GetWave() < 10) {
            UIHint.Show2("商店于第10波开启"); return;
        }
        if (!_storeState) {
            _storeState = true;
            UpdateEqui();
            StartCoroutine(RefreshEqui(30));
        }
        // Every later click just toggles visibility. The countdown keeps running while the box is
        // hidden.
        storeBox.SetActive(!storeBox.activeSelf);
    }

    /// <summary>
    /// Restarts itself once per second with time - 1, so the label shows 30 down to 0. At 0 it
    /// rerolls the offers and starts a fresh 30-second round. Exact comparison with 0 works because
    /// whole-number steps subtract exactly in float.
    /// </summary>
    IEnumerator RefreshEqui(float time) {
        timeText.text = time.ToString(); // 设置剩余时间
        if (time == 0) {
            UpdateEqui();
            StartCoroutine(RefreshEqui(30));
            yield break;
        }
        yield return new WaitForSeconds(1);
        StartCoroutine(RefreshEqui(time - 1));
    }

    private void UpdateEqui(params int[] pars) {
        for (int i = 0; i < 4; i++) {
            // All four slots are replaced, whether their last offer was bought or not.
            EquiBackpackItem item = GetRangeEqui();
            _buyItems[i] = item;
            storeEqui.GetChild(i).GetComponent<Image>().sprite = item.equi.icon;
            equiCoin.GetChild(i).GetComponent<Text>().text = item.equi.coin.ToString();
        }
    }

    private EquiBackpackItem GetRangeEqui() {
        // Chooses a random position, then walks the keyed pool to the entry at that position.
        int random = Random.Range(0, EquiManager.equiPool.Count);
        int count = 0;
        foreach (var item in EquiManager.equiPool) {
            if (random == count) {
                EquiBackpackItem equi = new EquiBackpackItem(EquiManager.equiPool[item.Key]);
                // 随机类型
                int typeCount = System.Enum.GetNames(typeof(EquiType)).Length;
                // The range covers all 13 EquiType names, and the values run 0 to 12 contiguously,
                // so every type including None can be rolled. None leaves typeValue at 0.
                EquiType type = (EquiType)Random.Range(0, typeCount);
                equi.equiType = type;
                equi.typeValue = GetEquiTypeValue(equi, type);
                // ssr或sr不随机生成
                if (equi.equi.quality == Quality.SSR || equi.equi.quality == Quality.SR) {
                    equi = new EquiBackpackItem(EquiManager.equiPool[item.Key]);   // 静态的，内存地址不变，需要重新生成
                    return GetRangeEqui();
                } else {
                    return equi;
                }
            }
            count++;
        }
        // Reached only when the pool is empty.
        return null;
    }

    private float GetEquiTypeValueCoefficient(EquiBackpackItem equi) {
        float a = 0;
        switch (equi.equi.quality) {
            case Quality.N: a = 1; break;
            case Quality.R: a = 2; break;
            case Quality.SR: a = 3; break;
            case Quality.SSR: a = 5; break;
        }
        return a;
    }

    private float GetEquiTypeValue(EquiBackpackItem equi, EquiType equiType) {
        float value = 0;
        // a is the quality rank plus one: N 1, R 2, SR 3, SSR 4. Example: an R item rolling
        // AttackNum gets a value between 40 and 80.
        float a = (int)equi.equi.quality + 1;
        switch (equiType) {
            case EquiType.AttackNum: value = Random.Range(20 * a, 40 * a); break;
            case EquiType.AttackSpeed: value = Random.Range(10 * a, 20 * a); break;
            case EquiType.Strength: value = Random.Range(20 * a, 40 * a); break;
            case EquiType.Agile: value = Random.Range(20 * a, 40 * a); break;
            case EquiType.Intelligence: value = Random.Range(20 * a, 40 * a); break;
            case EquiType.Physical1: value = Random.Range(0.05f * a, 0.1f * a); break;
            case EquiType.Physical2: value = Random.Range(0.02f * a, 0.04f * a); break;
            case EquiType.Physical3: value = Random.Range(0.1f * a, 0.2f * a); break;
            case EquiType.Magic1: value = Random.Range(0.05f * a, 0.1f * a); break;
            case EquiType.Magic2: value = Random.Range(0.02f * a, 0.04f * a); break;
            case EquiType.Magic3: value = Random.Range(0.1f * a, 0.2f * a); break;
            case EquiType.Cooling: value = Random.Range(0.01f * a, 0.02f * a); break;
        }
        return value;
    }

    private void BuyEqui(int index) {
        // A slot already bought this round is null and ignored until the next refresh.
        if (_buyItems[index] != null) {
            int coin = ((EquiBackpackItem)_buyItems[index]).equi.coin;
            if (GameData.coins >= coin) {
                // On success the icon is blanked, the item goes to the backpack and the price is
                // deducted.
                storeEqui.GetChild(index).GetComponent<Image>().sprite = none;
                UIBackpack.Push(_buyItems[index]);
                UIResources.CalCoin(-coin);
                _buyItems[index] = null;
            } else {
                UIHint.Show2($"金币不足{coin}");
            }
        }
    }

    #endregion

    public void OnPointerDown(PointerEventData eventData) {
        GameObject obj = RayManager.GetOnClickUIObj();
        // With no active touch, for example a mouse click, nothing happens.
        if (Input.touchCount == 0) { return; } // 模拟器
        if (obj == null) { return; }
        // A tapCount above 1 on the first touch is the buy gesture.
        if (Input.GetTouch(0).tapCount > 1) {
            switch (obj.name) {
                case "StoreEqui": { // 购买装备
                        // The sibling index is the offer's slot, so StoreEqui children must stay
                        // in offer order.
                        int index = obj.transform.GetSiblingIndex();
                        BuyEqui(index);
                        break;
                    }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        GameObject obj = RayManager.GetOnClickUIObj();
        if (obj == null) { return; }
        switch (obj.name) {
            case "StoreEqui": { // 获取商店装备信息
                    int index = obj.transform.GetSiblingIndex();
                    if (_buyItems[index] != null) {
                        UIEquiInfoPlane.Show((EquiBackpackItem)_buyItems[index]);
                    }
                    break;
                }
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Any exit hides the info panel, whatever was hovered.
        UIManager.Disable("EquiInfoPlane");
    }
}
