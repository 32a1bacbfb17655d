/*
 * Runs the lottery screen that turns tickets (GameData.luckyNum) into stat bonuses before a round
 * starts. With no tickets, Start starts the game and hides this object. Otherwise the plain button
 * draws at once with multiplier 1. The ad button draws with multiplier 2, but only after a
 * rewarded ad reports Finished. GetResults spends every ticket in one go, writes the totals into
 * GameData, shows them on the children of results and zeroes the tickets. Exit starts the game the
 * same way the no-ticket path does.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UILucky : UIBase, IUnityAdsListener {
    public Button start1;
    public Button start2;
    public Button exit;
    public Text luckyNum;
    public GameObject par;
    public Transform results;

    /// <summary>
    /// Totals for the five bonus slots. Index i matches case i in GetResults and child i of
    /// results.
    /// </summary>
    private float[] _resultArray;

    public override void Disable() { }

    public override void Enable() { }

    public override void Init() { }

    private void Start() {
        _resultArray = new float[5];

        start1.onClick.AddListener(Start1);
        start2.onClick.AddListener(Start2);
        exit.onClick.AddListener(Exit);

        // The panel only appears when there is at least one ticket to spend.
        if (GameData.luckyNum > 0) {
            par.SetActive(true);
            luckyNum.text = $"抽奖券：{GameData.luckyNum}";
        } else {
            CheckpointManager.StartGame();
            gameObject.SetActive(false);
        }
    }

    private void Update() {
    }

    private void Start1() {
        if (GameData.luckyNum == 0) { return; }

        results.gameObject.SetActive(true);
        GetResults(1);
    }

    private void Start2() {
        if (GameData.luckyNum == 0) { return; }
        // Needs a loaded rewarded placement and no ad already playing. Otherwise the click does
        // nothing and the tickets are kept.
        if (Advertisement.isShowing || !Advertisement.IsReady("Rewarded_Android")) { return; }

        // Added just before showing and removed in both the error and finish callbacks, so the
        // listener does not outlive one ad.
        Advertisement.AddListener(this);
        Advertisement.Show("Rewarded_Android");
    }

    public void OnUnityAdsReady(string placementId) { }

    public void OnUnityAdsDidError(string message) {
        Advertisement.RemoveListener(this);
    }

    public void OnUnityAdsDidStart(string placementId) { }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult) {
        Advertisement.RemoveListener(this);
        // A skipped or failed ad gives no draw, and the tickets stay available.
        if (showResult != ShowResult.Finished) { return; }

        results.gameObject.SetActive(true);
        GetResults(2);
    }

    /// <summary>
    /// Each ticket adds n times a fixed step to one random slot. Example: 3 tickets with n = 2
    /// rolling 0, 0, 1 give slot 0 = 20 and slot 1 = 0.1. P0 shows 0.1 as ten percent.
    /// </summary>
    private void GetResults(int n) {
        for (int i = 0; i < GameData.luckyNum; i++) {
            switch (UnityEngine.Random.Range(0, 5)) {
                case 0: { _resultArray[0] += 5 * n; break; }
                case 1: { _resultArray[1] += 0.05f * n; break; }
                case 2: { _resultArray[2] += 2 * n; break; }
                case 3: { _resultArray[3] += 2 * n; break; }
                case 4: { _resultArray[4] += 2 * n; break; }
            }
        }
        for (int i = 0; i < _resultArray.Length; i++) {
            if (_resultArray[i] > 0) {
                string text = string.Empty;
                switch (i) {
                    case 0: {
                        text = $"攻击力x{_resultArray[i]}";
                        // The slot total replaces the stored GameData bonus instead of adding to
                        // it.
                        GameData.addAttack = _resultArray[i];
                        break;
                    }
                    case 1: {
                        text = $"攻速x{_resultArray[i].ToString("P0")}";
                        GameData.addAttackSpeed = _resultArray[i];
                        break;
                    }
                    case 2: {
                        text = $"力量x{_resultArray[i]}";
                        GameData.addStrength = _resultArray[i];
                        break;
                    }
                    case 3: {
                        text = $"敏捷x{_resultArray[i]}";
                        GameData.addAgile = _resultArray[i];
                        break;
                    }
                    case 4: {
                        text = $"智力x{_resultArray[i]}";
                        GameData.addIntelligence = _resultArray[i];
                        break;
                    }
                }
                results.GetChild(i).gameObject.SetActive(true);
                results.GetChild(i).GetComponent<Text>().text = text;
            } else {
                results.GetChild(i).gameObject.SetActive(false);
            }
        }
        // With zero tickets, both start handlers return early from now on.
        GameData.luckyNum = 0;
        luckyNum.text = $"抽奖券：{GameData.luckyNum}";
    }

    private void Exit() {
        CheckpointManager.StartGame();
        gameObject.SetActive(false);
    }
}
