/*
 * Keeps the match economy and global stat bonuses in static fields that survive scene changes.
 * Only the first instance to wake initialises them, marks itself persistent, caps the frame rate
 * at 60 and subscribes to scene loads; later instances leave everything untouched. Every load of
 * the scene named Game resets gold to 900, wood to 40, population to 0 of 5, the stat bonuses and
 * the list of placed pieces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameData : MonoBehaviour {
    private static GameData _instance;

    /// <summary>
    /// 金币的数量
    /// </summary>
    public static int coins;
    /// <summary>
    /// 木头的数量
    /// </summary>
    public static int wood;
    /// <summary>
    /// 棋子的人口
    /// </summary>
    public static int curPopulation;

    /// <summary>
    /// 最大棋子数量
    /// </summary>
    public static int maxPopulation;

    /// <summary>
    /// 推出到地面的棋子
    /// </summary>
    public static List<Figure> pushFigures;

    /// <summary>
    /// 开启王
    /// </summary>
    public static int luckyNum;

    /// <summary>
    /// 全局基础属性增益值
    /// </summary>
    public static float addAttack;
    public static float addAttackSpeed;
    public static float addStrength;
    public static float addAgile;
    public static float addIntelligence;

    public static int reveal = 0;
    public static float volumeValue = 1;
    public static float viewValue = 50;

    private void Awake() {
        if (_instance == null) {
            DontDestroyOnLoad(gameObject);

            _instance = this;

            coins = 900;
            wood = 40;
            curPopulation = 0;
            maxPopulation = 5;
            luckyNum = 0;
            addAttack = 0;
            addAttackSpeed = 0;
            addStrength = 0;
            addAgile = 0;
            addIntelligence = 0;

            pushFigures = new List<Figure>();

            Application.targetFrameRate = 60;

            //监听场景加载完成事件
            SceneManager.sceneLoaded += LoadCallback;
        }

        
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    //每次加载场景完成后调用
    private void LoadCallback(Scene scene, LoadSceneMode loadSceneMode) {
        // luckyNum, reveal, volumeValue and viewValue are not reset here, so they carry over into
        // a new game.
        if (scene.name.Equals("Game")) {
            coins = 900;
            wood = 40;
            curPopulation = 0;
            maxPopulation = 5;

            addAttack = 0;
            addAttackSpeed = 0;
            addStrength = 0;
            addAgile = 0;
            addIntelligence = 0;

            pushFigures = new List<Figure>();
        }
    }
}
