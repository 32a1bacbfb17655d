/*
 * Build panel that lists the backpack's cards and places a unit from one of them. Show records the
 * build position and enables one child image per card slot, hiding the panel when no card exists;
 * its children must follow backpack slot order. A card button calls UseCard, which refuses a
 * figureID already placed and checks the population cost for the unit's quality. It then
 * instantiates the model, applies global stat bonuses, removes the card and registers the unit in
 * GameData.pushFigures. Finally it checks group activation and reapplies every unit's Buff.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBiuld : UIBase
{
    private static UIBiuld _instance;
    private Vector3 _createPos;
    public Camera gameCamera;

    public AudioClip placeClip;

    public Button cardBtn1;
    public Button cardBtn2;
    public Button cardBtn3;
    public Button cardBtn4;
    public Button cardBtn5;
    public Button cardBtn6;
    public Button cardBtn7;
    public Button cardBtn8;
    public Button cardBtn9;
    public Button cardBtn10;

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts hidden and wires button n to slot n-1; Init must run before the static Show.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        _instance = this;
        cardBtn1.onClick.AddListener(delegate() { UseCard(0); });
        cardBtn2.onClick.AddListener(delegate () { UseCard(1); });
        cardBtn3.onClick.AddListener(delegate () { UseCard(2); });
        cardBtn4.onClick.AddListener(delegate () { UseCard(3); });
        cardBtn5.onClick.AddListener(delegate () { UseCard(4); });
        cardBtn6.onClick.AddListener(delegate () { UseCard(5); });
        cardBtn7.onClick.AddListener(delegate () { UseCard(6); });
        cardBtn8.onClick.AddListener(delegate () { UseCard(7); });
        cardBtn9.onClick.AddListener(delegate () { UseCard(8); });
        cardBtn10.onClick.AddListener(delegate () { UseCard(9); });
    }

    public static void Show(Vector3 pos)
    {
        bool enable = false;
        _instance._createPos = pos;
        BackpackItem[] items = UIBackpack.GetBackpackItems();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                if (items[i].itemType == ItemType.Card)
                {
                    enable = true;
                    Image img = _instance.transform.GetChild(i).GetComponent<Image>();
                    img.gameObject.SetActive(true);
                    img.sprite = ((FigureBackpackItem)items[i]).figure.header;
                }
                else
                {
                    _instance.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else
            {
                _instance.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        _instance.gameObject.SetActive(enable);
    }
    /// <summary>
    /// After Show, only card slots have visible children, so index is expected to hold a
    /// FigureBackpackItem.
    /// </summary>
    private void UseCard(int index)
    {      
        FigureBackpackItem card = UIBackpack.GetBackpackItems()[index] as FigureBackpackItem;
        if(BuildSame(card))
        {
            UIManager.Disable("Build");
            UIHint.Show2("不能建造相同单位");
            return;
        }
        // The cost comes from GetPopulation; when UIResources.Population returns false, nothing is
        // placed or consumed.
        if (UIResources.Population(GetPopulation(card.figure.quality)))
        {
            Figure spawn = Instantiate(card.figure.model, _createPos, default(Quaternion)).GetComponent<Figure>();
            spawn.figure = card.figure;
            spawn.buildPos = BuildPoint.GetCurBuildPos();
            spawn.Init();
            spawn.strength += (int)GameData.addStrength;
            spawn.agrle += (int)GameData.addAgile;
            spawn.intelligence += (int)GameData.addIntelligence;
            spawn.UpStar();
            UIBackpack.Pop(index);
            UIManager.Disable("Build");
            // The unit is added before ActiveGroup, so it can count itself if its own figureID is
            // in its groups.
            GameData.pushFigures.Add(spawn);
            ActiveGroup(spawn);
            AudioManager.PlayOne(placeClip);
            // Every placed unit's Buff is called again after each placement.
            for (int i = 0; i < GameData.pushFigures.Count; i++)
            {
                GameData.pushFigures[i].Buff();
            }
        }
        else
        {
            UIHint.Show2("没有足够的人口");
        }
    }
    /// <summary>
    /// Population cost rises with quality: N 1, R 2, SR 3, SSR 4, and any other value 0.
    /// </summary>
    private int GetPopulation(Quality quality)
    {
        switch (quality)
        {
            case Quality.N:
                {
                    return 1;
                }
            case Quality.R:
                {
                    return 2;
                }
            case Quality.SR:
                {
                    return 3;
                }
            case Quality.SSR:
                {
                    return 4;
                }
            default:
                {
                    return 0;
                }
        }
    }
    /// <summary>
    /// Only one unit per figureID may be placed; UseCard closes the panel and shows a hint on a
    /// repeat.
    /// </summary>
    private bool BuildSame(FigureBackpackItem figure)
    {
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            if (GameData.pushFigures[i].figure.figureID == figure.figure.figureID)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Collects placed units whose figureID appears in the new unit's groups. Only when every
    /// listed ID matched does it show the group name and call Activa on the new unit and each
    /// match. Example: groups {7, 9} with units 7 and 9 placed gives index 2. An empty groups array
    /// never activates.
    /// </summary>
    private void ActiveGroup(Figure figure)
    {
        int count = figure.figure.groups.Length;
        int index = 0;
        Figure[] temps = new Figure[count];
        for (int i = 0; i < GameData.pushFigures.Count; i++)
        {
            for (int j = 0; j < figure.figure.groups.Length; j++)
            {
                if ((uint)GameData.pushFigures[i].figure.figureID == figure.figure.groups[j])
                {
                    temps[index] = GameData.pushFigures[i];
                    index++;
                    if (index == count)
                    {
                        break;
                    }
                }
            }
        }
        if (index > 0 && index == figure.figure.groups.Length)
        {
            UIHint.Show2("激活[" + figure.figure.groupName + "]");
            figure.Activa();
            for (int i = 0; i < temps.Length; i++)
            {
                temps[i].Activa();
            }
        }
    }

}
