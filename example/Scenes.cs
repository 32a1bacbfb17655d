/*
 * Builds the Menu and Game hierarchies when Player loads each scene. Small helpers make UI nodes
 * that carry a RectTransform, buttons backed by an Image, rows of same-named siblings that
 * commands reach as NAME#i, and root objects named after their component type. Each builder
 * creates its root components first, then a Canvas, then each UI script, with its fields pointed
 * at children made on the spot. Prefabs and sprites come from Host's caches, so BuildPrefabs must
 * already have run. Nodes created inactive stay hidden until game code shows them, and the click,
 * touch and set commands refuse them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Menu and Game scenes, built in code. Objects are named after the script fields that hold
/// them, except where a script looks an object up by another name.
/// </summary>
public partial class Host
{
    /// <summary>
    /// A null parent leaves the node as a root, as the Canvas is. Activity is set after parenting.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the added component, so callers reach the object through .transform or .gameObject.
    /// </summary>
    static T Ui<T>(string name, Transform parent, bool active = true) where T : Component =>
        Ui(name, parent, active).AddComponent<T>();

    static Text Label(string name, Transform parent) => Ui<Text>(name, parent);

    /// <summary>
    /// The Image gives the button a graphic. The click command accepts only objects carrying the
    /// Button added here.
    /// </summary>
    static Button Btn(string name, Transform parent, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// Makes count siblings with one name, addressed by commands as NAME#0 up to NAME#count-1. For
    /// example, ten BackpackItem slots run from BackpackItem#0 to BackpackItem#9.
    /// </summary>
    static T[] Row<T>(string name, Transform parent, int count) where T : Component
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = Ui<T>(name, parent);
        }
        return items;
    }

    /// <summary>
    /// A root object named after the type, with that component added.
    /// </summary>
    static T Manager<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    void BuildMenu()
    {
        // The Game scene builds its own GameData and UIManager as well.
        Manager<GameData>();
        Manager<UIManager>();
        Manager<EventSystem>();
        Transform canvas = Ui("Canvas", null).transform;

        UIMenu menu = Ui<UIMenu>("UIMenu", canvas);
        menu.version = Label("version", menu.transform);
        menu.btn1 = Btn("btn1", menu.transform);
        menu.btn2 = Btn("btn2", menu.transform);
        menu.btn3 = Btn("btn3", menu.transform);
        menu.btn4 = Btn("btn4", menu.transform);
        menu.btn5 = Btn("btn5", menu.transform);
        // The instructions, challenge and load panels start hidden.
        menu.instructions = Ui("instructions", menu.transform, false);
        Label("text", menu.instructions.transform).text = "点击挑战开始游戏：抽卡、购买并建造防御塔，阻止场上敌人超过100个。";
        menu.challenge = Ui("challenge", menu.transform, false);
        menu.load = Ui("load", menu.transform, false);
        // UIMenu receives the bar's RectTransform, while the Image keeps the LoadingBar sprite.
        Image progres = Ui<Image>("progres", menu.load.transform);
        progres.sprite = Sprite("LoadingBar");
        menu.progres = (RectTransform)progres.transform;
    }

    void BuildGame()
    {
        Manager<GameData>();
        Manager<UIManager>();
        Manager<CoroutineManager>();
        Manager<FigureManager>();
        Manager<EquiManager>();
        Manager<EnemyManager>();
        Manager<WorldItemManager>();
        Manager<CheckpointManager>();
        Manager<EventSystem>();

        // Both cameras stand 50 units above the origin. They are renamed because both would
        // otherwise be named Camera and become Camera#0 and Camera#1.
        Camera gameCamera = Manager<Camera>();
        gameCamera.name = "GameCamera";
        gameCamera.transform.position = new Vector3(0, 50, 0);
        Camera uiCamera = Manager<Camera>();
        uiCamera.name = "UICamera";
        uiCamera.transform.position = new Vector3(0, 50, 0);
        Light light = Manager<Light>();
        light.name = "DirectionalLight";
        // The terrain is nothing but a root object with a TerrainCollider.
        Manager<TerrainCollider>().name = "Terrain";

        AudioManager audio = Manager<AudioManager>();
        // The same AudioSource goes to UISetting below, so the volume slider and
        // AudioManager.PlayOne act on one source.
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();

        Halo halo = Manager<Halo>();
        halo.physical = _prefabs["PhysicalHalo"];
        halo.magic = _prefabs["MagicHalo"];

        RayManager ray = Manager<RayManager>();
        ray.gameCamera = gameCamera;
        ray.uiCamera = uiCamera;

        // BuildPoint gets the game camera and the BuildBox prefab.
        BuildPoint build = Manager<BuildPoint>();
        build.gameCamera = gameCamera;
        build.pointTriggerBox = _prefabs["BuildBox"];

        Manager<DrawHalfCycle>();

        Transform canvas = Ui("Canvas", null).transform;

        // The drag item starts hidden and carries its own Image. UIBackpack and UIFigureInfo share
        // this one instance.
        DragItem drag = Ui<DragItem>("DragItem", canvas, false);
        drag.gameObject.AddComponent<Image>();
        drag.uiCamera = uiCamera;
        drag.gameCamera = gameCamera;
        drag.cardWorldObj = _prefabs["CardWorldItem"];
        drag.equipWorldObj = _prefabs["EquipWorldItem"];

        UIUp up = Ui<UIUp>("UIUp", canvas);
        up.back = Btn("back", up.transform);
        up.set = Btn("set", up.transform);
        up.enemyCount = Label("enemyCount", up.transform);
        up.wave = Label("wave", up.transform);
        up.time = Label("time", up.transform);

        UIResources resources = Ui<UIResources>("UIResources", canvas);
        resources.coinText = Label("coinText", resources.transform);
        resources.diaText = Label("diaText", resources.transform);
        resources.population = Label("population", resources.transform);

        UICard card = Ui<UICard>("UICard", canvas);
        card.cardBtn1 = Btn("cardBtn1", card.transform);
        card.cardBtn2 = Btn("cardBtn2", card.transform);
        card.cardBtn3 = Btn("cardBtn3", card.transform);
        card.cardRes = Ui("cardRes", card.transform, false);
        // Four CardRes images sit in cardRes, each with hidden upStart and group children, as in
        // UICard/cardRes/CardRes#1/group. The four figureCoin texts are siblings of the CardRes
        // images, not their children.
        Image[] cards = Row<Image>("CardRes", card.cardRes.transform, 4);
        (card.cardResBtn1, card.cardResBtn2, card.cardResBtn3, card.cardResBtn4) = (cards[0], cards[1], cards[2], cards[3]);
        GameObject[] upStars = Array.ConvertAll(cards, c => Ui("upStart", c.transform, false));
        (card.upStart1, card.upStart2, card.upStart3, card.upStart4) = (upStars[0], upStars[1], upStars[2], upStars[3]);
        GameObject[] groups = Array.ConvertAll(cards, c => Ui("group", c.transform, false));
        (card.group1, card.group2, card.group3, card.group4) = (groups[0], groups[1], groups[2], groups[3]);
        Text[] coins = Row<Text>("figureCoin", card.cardRes.transform, 4);
        (card.figureCoin1, card.figureCoin2, card.figureCoin3, card.figureCoin4) = (coins[0], coins[1], coins[2], coins[3]);

        // The object is named CardInfo, not after its type.
        UICardInfo cardInfo = Ui<UICardInfo>("CardInfo", canvas);
        cardInfo.header = Ui<Image>("header", cardInfo.transform);
        cardInfo.figureName = Label("figureName", cardInfo.transform);
        cardInfo.strength = Label("strength", cardInfo.transform);
        cardInfo.agile = Label("agile", cardInfo.transform);
        cardInfo.intelligence = Label("intelligence", cardInfo.transform);
        cardInfo.oneStar = Label("oneStar", cardInfo.transform);
        cardInfo.threeStar = Label("threeStar", cardInfo.transform);
        cardInfo.groupName = Label("groupName", cardInfo.transform);
        cardInfo.group = Ui("group", cardInfo.transform).transform;
        // The member images are not stored in any field and can be reached only as
        // CardInfo/group/member#i.
        Row<Image>("member", cardInfo.group, 4);
        cardInfo.groupInfo = Label("groupInfo", cardInfo.transform);

        UIBackpack backpack = Ui<UIBackpack>("UIBackpack", canvas);
        backpack.synthetic = Btn("synthetic", backpack.transform);
        backpack.dragItem = drag;
        backpack.nullBox = Sprite("NullBox");
        // Ten slots, each starting on the NullBox sprite. Because of the sprite cache, this is the
        // same Sprite object as backpack.nullBox.
        backpack.backpackItemsBox = Row<Image>("BackpackItem", Ui("backpackItemsBox", backpack.transform).transform, 10);
        Array.ForEach(backpack.backpackItemsBox, slot => slot.sprite = backpack.nullBox);

        // Named Build. UICard also has cardBtn1 to cardBtn3, so a bare cardBtn1 matches in both
        // places. Build/cardBtn1 or UICard/cardBtn1 picks one.
        UIBiuld biuld = Ui<UIBiuld>("Build", canvas);
        Button[] buttons = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            buttons[i] = Btn($"cardBtn{i + 1}", biuld.transform);
        }
        (biuld.cardBtn1, biuld.cardBtn2, biuld.cardBtn3, biuld.cardBtn4, biuld.cardBtn5) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
        (biuld.cardBtn6, biuld.cardBtn7, biuld.cardBtn8, biuld.cardBtn9, biuld.cardBtn10) = (buttons[5], buttons[6], buttons[7], buttons[8], buttons[9]);
        biuld.gameCamera = gameCamera;
        biuld.placeClip = Clip("Place");

        UIFigureInfo info = Ui<UIFigureInfo>("FigureInfo", canvas);
        info.dragItem = drag;
        info.header = Ui<Image>("header", info.transform);
        info.figureName = Label("figureName", info.transform);
        info.attack = Label("attack", info.transform);
        info.strength = Label("strength", info.transform);
        info.agrle = Label("agrle", info.transform);
        info.intelligence = Label("intelligence", info.transform);
        // Six FigureBackpackItem slots inside a node named backpack.
        info.backpack = Row<Image>("FigureBackpackItem", Ui("backpack", info.transform).transform, 6);
        info.unlockImg = Sprite("Unlock");
        info.lockImg = Sprite("Lock");
        info.start = Ui("start", info.transform).transform;
        // The three star images live under a node named start and all show the cached Star sprite.
        Array.ForEach(Row<Image>("star", info.start, 3), star => star.sprite = Sprite("Star"));
        info.mainAttribute = Ui<Image>("mainAttribute", info.transform);
        info.mainStrength = Sprite("MainStrength");
        info.mainAgrle = Sprite("MainAgrle");
        info.mainIntelligence = Sprite("MainIntelligence");
        info.magicBtn = Btn("magicBtn", info.transform);
        info.fairyBtn = Btn("fairyBtn", info.transform);
        info.moveBtn = Btn("moveBtn", info.transform);
        info.sellBtn = Btn("sellBtn", info.transform);
        info.infoBtn = Btn("infoBtn", info.transform);
        info.groupBtn = Btn("groupBtn", info.transform);

        UIFigureInfoPlane plane = Ui<UIFigureInfoPlane>("FigureInfoPlane", canvas);
        plane.physical1 = Label("physical1", plane.transform);
        plane.physical2 = Label("physical2", plane.transform);
        plane.physical3 = Label("physical3", plane.transform);
        plane.physical4 = Label("physical4", plane.transform);
        plane.magic1 = Label("magic1", plane.transform);
        plane.magic2 = Label("magic2", plane.transform);
        plane.magic3 = Label("magic3", plane.transform);
        plane.magic4 = Label("magic4", plane.transform);
        plane.oneStartSkill = Label("oneStartSkill", plane.transform);
        plane.threeStartSkill = Label("threeStartSkill", plane.transform);
        plane.reveal = Label("reveal", plane.transform);

        // The equipment panel starts hidden, unlike the figure panels around it.
        UIEquiInfoPlane equiInfo = Ui<UIEquiInfoPlane>("EquiInfoPlane", canvas, false);
        equiInfo.equiName = Label("equiName", equiInfo.transform);
        equiInfo.strength = Label("strength", equiInfo.transform);
        equiInfo.agile = Label("agile", equiInfo.transform);
        equiInfo.intelligence = Label("intelligence", equiInfo.transform);
        equiInfo.describe = Label("describe", equiInfo.transform);

        UIGroupPlane groupPlane = Ui<UIGroupPlane>("GroupPlane", canvas);
        // The cast holds because Ui gives every node a RectTransform.
        groupPlane.rect = (RectTransform)groupPlane.transform;
        groupPlane.groupName = Label("groupName", groupPlane.transform);
        groupPlane.groupContent = Label("groupContent", groupPlane.transform);

        // challenge1 to challenge4 sit in the hidden challengeBox, so they cannot be clicked until
        // it is shown. timeText, storeEqui and equiCoin sit in the hidden storeBox.
        UIRight right = Ui<UIRight>("UIRight", canvas);
        right.challenge = Btn("challenge", right.transform);
        right.challengeBox = Ui("challengeBox", right.transform, false);
        right.challenge1 = Btn("challenge1", right.challengeBox.transform);
        right.challenge2 = Btn("challenge2", right.challengeBox.transform);
        right.challenge3 = Btn("challenge3", right.challengeBox.transform);
        right.challenge4 = Btn("challenge4", right.challengeBox.transform);
        right.skip = Btn("skip", right.transform);
        right.none = Sprite("None");
        right.store = Btn("Store", right.transform);
        right.storeBox = Ui("storeBox", right.transform, false);
        right.timeText = Label("timeText", right.storeBox.transform);
        right.storeEqui = Ui("storeEqui", right.storeBox.transform).transform;
        // The four StoreEqui images and, below, the four coin texts are reached only through the
        // storeEqui and equiCoin transforms.
        Row<Image>("StoreEqui", right.storeEqui, 4);
        right.equiCoin = Ui("equiCoin", right.storeBox.transform).transform;
        Row<Text>("coin", right.equiCoin, 4);
        // GameAds is a root object, while its play button lives under UIRight as ads.
        Manager<GameAds>().play = Btn("ads", right.transform);

        UILeft left = Ui<UILeft>("UILeft", canvas);
        left.gameSpeed = Btn("gameSpeed", left.transform);
        left.gameSpeedBox = Ui("gameSpeedBox", left.transform, false);
        left.gameSpeedPause = Btn("gameSpeedPause", left.gameSpeedBox.transform);
        left.gameSpeed1 = Btn("gameSpeed1", left.gameSpeedBox.transform);
        left.gameSpeed2 = Btn("gameSpeed2", left.gameSpeedBox.transform);
        left.gameSpeed5 = Btn("gameSpeed5", left.gameSpeedBox.transform);
        left.guide = Btn("guide", left.transform);
        left.guideObj = Ui("guideObj", left.transform, false);
        Label("text", left.guideObj.transform).text = "双击抽到的卡牌购买，点击空地建造；拖动装备到单位身上穿戴。";
        left.card = Btn("card", left.transform);
        // cardObj and backpackObj point at the UICard and UIBackpack objects made earlier, so
        // those two must be built before UILeft.
        left.cardObj = card.gameObject;
        left.backpack = Btn("backpack", left.transform);
        left.backpackObj = backpack.gameObject;
        left.harm = Btn("harm", left.transform);
        left.harmObj = Ui("harmObj", left.transform, false);
        left.harmList = Ui("harmList", left.harmObj.transform).transform;
        // Nine harmInfo rows, harmInfo#0 to harmInfo#8, each with its own header image and
        // figureName and num texts.
        for (int i = 0; i < 9; i++)
        {
            Transform row = Ui("harmInfo", left.harmList).transform;
            Ui<Image>("header", row);
            Label("figureName", row);
            Label("num", row);
        }

        // volume and view are the sliders, and shadow and fps are the toggles, that the set
        // command can change, as in set volume 0.5 or set shadow on.
        UISetting setting = Ui<UISetting>("UISetting", canvas);
        setting.volume = Ui<Slider>("volume", setting.transform);
        setting.view = Ui<Slider>("view", setting.transform);
        setting.audioSource = audio.audioSource;
        setting.gameCamera = gameCamera;
        setting.shadow = Ui<Toggle>("shadow", setting.transform);
        setting.directionalLight = light;
        setting.fps = Ui<Toggle>("fps", setting.transform);
        // FPS is a sibling of UISetting under the canvas, not its child. fpsObj lets the settings
        // toggle reach it, and its Text sits on the same object.
        FPS fps = Ui<FPS>("FPS", canvas);
        fps.fpsTarget = fps.gameObject.AddComponent<Text>();
        setting.fpsObj = fps.gameObject;

        UINums nums = Ui<UINums>("UINums", canvas);
        nums.rect = (RectTransform)nums.transform;
        nums.gameCamera = gameCamera;
        nums.physical = _prefabs["PhysicalNum"];
        nums.magic = _prefabs["MagicNum"];

        // Hidden at start. Its btn1 and btn2 share names with the Menu buttons but exist only in
        // the Game scene.
        UIGameOver gameOver = Ui<UIGameOver>("GameOver", canvas, false);
        gameOver.num = Label("num", gameOver.transform);
        gameOver.btn1 = Btn("btn1", gameOver.transform);
        gameOver.btn2 = Btn("btn2", gameOver.transform);

        // All of the lucky panel's content sits under the hidden par node. The five result texts
        // sit under results, which is hidden as well.
        UILucky lucky = Ui<UILucky>("UILucky", canvas);
        lucky.par = Ui("par", lucky.transform, false);
        lucky.luckyNum = Label("luckyNum", lucky.par.transform);
        lucky.start1 = Btn("start1", lucky.par.transform);
        lucky.start2 = Btn("start2", lucky.par.transform);
        lucky.exit = Btn("exit", lucky.par.transform);
        lucky.results = Ui("results", lucky.par.transform, false).transform;
        Row<Text>("result", lucky.results, 5);

        UIHint hint = Ui<UIHint>("UIHint", canvas);
        hint.show1 = Ui("show1", hint.transform);
        hint.content1 = Label("content1", hint.show1.transform);
        hint.confirm1 = Btn("confirm1", hint.show1.transform);
        hint.cancel1 = Btn("cancel1", hint.show1.transform);
        hint.show2 = Ui("show2", hint.transform);
        hint.content2 = Label("content2", hint.show2.transform);
        // content3 hangs directly under UIHint, outside both show groups.
        hint.content3 = Label("content3", hint.transform);
    }
}
