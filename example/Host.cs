/*
 * Builds what the game needs before any scene runs, then hands scenes to Player. The constructor
 * order matters: Player.Reset comes first, then BuildPrefabs fills _prefabs, then the data file is
 * read through converters that resolve names against _prefabs and the sprite cache, then cards,
 * equipment and enemies are registered as assets, and last the scene builders are registered.
 * Start must come after construction; it loads Menu and steps one frame. Sprites are cached by
 * name, so every use of a name yields the same Sprite object, while audio clips are made fresh on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game: what Unity would load from the project. It builds the prefabs with
/// blank placeholder art, fills the Addressables catalog from data/assets.json, registers the Menu
/// and Game scenes and starts in the Menu. Typed commands (Commands.cs) drive it.
/// </summary>
public partial class Host
{
    /// <summary>
    /// Every prefab is stored here by name. Lookups of an absent name, from the JSON converter or
    /// from scene builders, throw KeyNotFoundException.
    /// </summary>
    readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// The cache behind Sprite(name).
    /// </summary>
    readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// The shape of assets.json. No naming policy is set, so these lowercase names must match the
    /// JSON keys as written.
    /// </summary>
    class Catalog
    {
        public string version { get; set; }
        public FigureScriptableObject[] cards { get; set; }
        public EquiScriptableObject[] equipment { get; set; }
    }

    public Host(string dataPath)
    {
        // Invariant culture keeps number formatting and parsing the same on every machine,
        // including the positions that show prints.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Player.Reset();
        BuildPrefabs();

        // IncludeFields lets public fields of the asset classes be read, not only properties.
        // Enums are read as names, and Sprite or GameObject values appear in the file as names.
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        options.Converters.Add(new JsonStringEnumConverter());
        options.Converters.Add(new ByName<Sprite>(Sprite));
        // An unknown prefab name in the data file makes the whole load throw.
        options.Converters.Add(new ByName<GameObject>(name => _prefabs[name]));
        Catalog catalog = JsonSerializer.Deserialize<Catalog>(File.ReadAllText(dataPath), options);
        Player.version = catalog.version;
        foreach (FigureScriptableObject card in catalog.cards)
        {
            // A card is filed under a key built from its quality's name, so cards of one quality
            // share a key.
            Player.AddAsset($"{card.quality}_Card_BackpackItem", card);
        }
        foreach (EquiScriptableObject equi in catalog.equipment)
        {
            Player.AddAsset("Equi", equi);
        }
        // These names must match the type names BuildPrefabs gives the enemy prefabs. All of them
        // share the single key Enemy, in this order.
        foreach (string key in new[] { "Rabbit", "Bat", "Ghost", "Slime", "BullKing", "Monster", "CrabMonsterEnemy" })
        {
            Player.AddAsset("Enemy", _prefabs[key]);
        }

        // Registered as builder methods, so nothing in either scene exists until it is loaded.
        Player.AddScene("Menu", BuildMenu);
        Player.AddScene("Game", BuildGame);
    }

    public static string DataPath => Path.Combine(AppContext.BaseDirectory, "data", "assets.json");

    public void Start()
    {
        SceneManager.LoadScene("Menu");
        Player.Step();
    }

    /// <summary>An asset named in the data file, resolved to its placeholder or prefab.</summary>
    class ByName<T> : JsonConverter<T>
    {
        readonly Func<string, T> _find;

        public ByName(Func<string, T> find)
        {
            _find = find;
        }

        /// <summary>
        /// The JSON string is handed to the lookup. Write always throws, so these converters are
        /// only for reading.
        /// </summary>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => _find(reader.GetString());
        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) => throw new NotSupportedException();
    }

    /// <summary>Blank placeholder art, one per name.</summary>
    Sprite Sprite(string name)
    {
        // The first request creates a blank sprite. Every later request for the same name returns
        // that same instance.
        if (!_sprites.TryGetValue(name, out Sprite sprite))
        {
            _sprites[name] = sprite = new Sprite { name = name };
        }
        return sprite;
    }

    /// <summary>
    /// Not cached: each call makes a new clip.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays false keeps the local transform relative to the new parent.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Marked as a prefab before any component is added. A later prefab with the same name
        // replaces the earlier entry in _prefabs.
        Player.MakePrefab(go);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        _prefabs[name] = go;
        return go;
    }

    void BuildPrefabs()
    {
        // Bullet and skill prefabs come first because the Figure fills below read them from
        // _prefabs.
        Prefab("Bullet", typeof(Bullet));
        Prefab("HeartAttack", typeof(HeartAttack));
        Prefab("Retron", typeof(Retron));
        Prefab("AexSkill");
        Prefab("PhysicalHalo");
        Prefab("MagicHalo");
        Prefab("BuildBox", typeof(MeshFilter), typeof(MeshRenderer));
        foreach (string name in new[] { "CardWorldItem", "EquipWorldItem" })
        {
            // Both world-item prefabs get a collider, a WorldItem component and the WorldItem tag.
            Prefab(name, typeof(BoxCollider), typeof(WorldItem)).tag = "WorldItem";
        }
        foreach (string name in new[] { "PhysicalNum", "MagicNum" })
        {
            // Built directly rather than through Prefab, so they carry a RectTransform and a Text
            // in place of plain components.
            GameObject num = new GameObject(name, typeof(RectTransform), typeof(Text));
            Player.MakePrefab(num);
            _prefabs[name] = num;
        }

        // Every figure that fires bullets shares this one Bullet prefab.
        GameObject bullet = _prefabs["Bullet"];
        Figure<AcquireChan>(f => { f.skill1 = _prefabs["HeartAttack"]; f.skillClip = Clip("AcquireChan_Skill"); });
        Figure<Aex>(f => { f.skill1 = _prefabs["AexSkill"]; f.skillClip = Clip("Aex_Skill"); });
        Figure<AgileTower>(f => f.bullet1 = bullet);
        Figure<Coffin_Black>(f => f.bullet1 = bullet);
        Figure<Coffin_Red>(f => { f.bullet1 = bullet; f.skillEff1 = Node("SkillEffect", f.transform, false); f.skillClip1 = Clip("Coffin_Red_Skill"); });
        Figure<Corrosion>(f =>
        {
            f.bullet1 = bullet;
            f.skill = Node("Skill", f.transform).AddComponent<ParticleSystem>();
            f.skillClip = Clip("Corrosion_Skill");
        });
        Figure<CrabMonster>(f => { f.skillEff = Node("SkillEffect", f.transform, false); f.skillClip = Clip("CrabMonster_Skill"); });
        Figure<Frost>(f => f.bullet1 = bullet);
        Figure<Insect>(f => { f.skill1 = _prefabs["Retron"]; f.skillClip = Clip("Insect_Skill"); });

        foreach (Type type in new[] { typeof(Rabbit), typeof(Bat), typeof(Ghost), typeof(Slime), typeof(BullKing), typeof(Monster), typeof(CrabMonsterEnemy) })
        {
            // Named after the type, which the enemy list in the constructor looks up.
            GameObject go = Prefab(type.Name, typeof(Animator), typeof(EnemyNav));
            Enemy enemy = (Enemy)go.AddComponent(type);
            enemy.enemyName = type.Name;
            // The header sits 1.5 units above the enemy's origin and the body 0.5 units above it.
            enemy.header = Node("header", go.transform).transform;
            enemy.header.localPosition = new Vector3(0, 1.5f, 0);
            enemy.body = Node("body", go.transform).transform;
            enemy.body.localPosition = new Vector3(0, 0.5f, 0);
        }
    }

    // A figure model: tagged "Figure", a one-unit box standing on the ground, an Animator and the
    // attack position its bullets and skills start from.
    void Figure<T>(Action<T> fill) where T : Figure
    {
        // The fill runs last, after the collider and the attackPos child already exist.
        GameObject go = Prefab(typeof(T).Name, typeof(Animator));
        go.tag = "Figure";
        go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        T figure = go.AddComponent<T>();
        figure.attackPosTrans = Node("attackPos", go.transform).transform;
        figure.attackPosTrans.localPosition = new Vector3(0, 1, 0);
        fill(figure);
    }
}
