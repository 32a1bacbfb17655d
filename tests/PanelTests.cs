/*
 * Exercises the panels of a running game: the store, the damage ranking, the left bar's speed and
 * toggles, the settings, the ad and back buttons, and the game over with its lucky draw.
 * GameOverTests shares PlayUntilGameOver, which leaves the game over screen up with one ticket
 * earned.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PanelTests : Session
{
    [Fact]
    public void TheStoreOpensAtWaveTenSellsNAndREquipmentAndRefreshes()
    {
        StartGame();
        // Before wave 10 the store only gives a hint. Nine skips take the game from wave 1 to wave
        // 10.
        Assert.Contains("商店于第10波开启", Do("click UIRight/Store", "show UIHint"));
        for (int i = 0; i < 9; i++)
        {
            Do("click UIRight/skip");
        }
        string shown = Do("click UIRight/Store", "show UIRight");
        // The open store counts down from 30 and offers four pieces, none with the Bow or Crown
        // icon.
        Assert.Contains("storeBox/timeText: 30", shown);
        Assert.Equal(4, shown.Split('\n').Count(l => l.Contains("/StoreEqui#")));
        Assert.DoesNotContain("Bow_Icon", shown);
        Assert.DoesNotContain("Crown_Icon", shown);
        Assert.Contains("storeBox/timeText: 27", Do("wait 3", "show UIRight"));

        int coins = GameData.coins;
        // Slot 0's price is read from its equiCoin line before buying. Afterwards the slot shows
        // None, coin drops by that price, and the piece is backpack item 0.
        string price = shown.Split('\n').First(l => l.Contains("equiCoin/coin#0: ")).Split(": ")[1].Trim();
        shown = Do("touch StoreEqui#0 2", "show");
        Assert.Contains("StoreEqui#0 [None]", shown);
        Assert.Contains($"coinText: {coins - int.Parse(price)}", shown);
        Assert.IsType<EquiBackpackItem>(UIBackpack.GetBackpackItems()[0]);
        // 3 + 28 = 31 s after opening, the timer ran out at 30 s, restarted at 30 and counted one
        // second down to 29.
        Assert.Contains("storeBox/timeText: 29", Do("wait 28", "show UIRight"));
    }

    [Fact]
    public void TheDamageRankingListsFiguresByDamage()
    {
        StartGame();
        // Until a figure deals damage, the ranking only gives a hint. After 15 s both figures have
        // a num line, with the first at least the second.
        Assert.Contains("暂无防御塔造成伤害", Do("click UILeft/harm", "show UIHint"));
        Place("AgileTower", -3, 2);
        Place("Corrosion", -3, -2);
        string shown = Do("wait 15", "click UILeft/harm", "show UILeft");
        float[] damage = shown.Split('\n').Where(l => l.Contains("/num: ")).Select(l => float.Parse(l.Split(": ")[1])).ToArray();
        Assert.Equal(2, damage.Length);
        Assert.True(damage[0] >= damage[1]);
    }

    [Fact]
    public void TheLeftBarSetsTheSpeedAndTogglesGuideCardsAndBackpack()
    {
        StartGame();
        // Pause sets timeScale to 0, so after a 3 s wait the countdown still reads 10.
        Do("click UILeft/gameSpeed", "click gameSpeedPause");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("UIUp/time: 10", Do("wait 3", "show UIUp"));
        Do("click gameSpeed5");
        Assert.Equal(5, Time.timeScale);
        Do("click gameSpeed2");
        Assert.Equal(2, Time.timeScale);
        Do("click gameSpeed1");
        Assert.Equal(1, Time.timeScale);

        // The open guide stops the camera from moving, and closing it gives movement back. The
        // card and backpack clicks hide those panels, so no UICard object is left active.
        Assert.Contains("UILeft/guideObj/text", Do("click UILeft/guide", "show"));
        Assert.False(GameCamera.canMove);
        string shown = Do("click UILeft/guide", "click UILeft/card", "click UILeft/backpack", "show");
        Assert.True(GameCamera.canMove);
        Assert.DoesNotContain("guideObj", shown);
        Assert.DoesNotContain("UIBackpack/", shown);
        Assert.DoesNotContain("UICard/", Host.Find("UICard").Where(go => go.activeInHierarchy).Select(Host.PathOf).FirstOrDefault() ?? "");
    }

    [Fact]
    public void SettingsChangeVolumeViewShadowsAndTheFpsCounter()
    {
        StartGame();
        // Volume goes to the one AudioSource, view to GameCamera's field of view, and shadow off
        // to the one Light. fps off removes the counter; turned on again, it reads 60.0 after a
        // second.
        Do("click UIUp/set", "set volume 0.3", "set view 70", "set shadow off", "set fps off");
        Assert.Equal(0.3f, Object.FindObjectsOfType<AudioSource>(true).Single().volume);
        Assert.Equal(70, Object.FindObjectsOfType<Camera>(true).First(c => c.name == "GameCamera").fieldOfView);
        Assert.Equal(LightShadows.None, Object.FindObjectsOfType<Light>(true).Single().shadows);
        Assert.DoesNotContain("Canvas/FPS", Show());
        Assert.Contains("Canvas/FPS: 60.0", Do("set fps on", "wait 1", "show"));
    }

    [Fact]
    public void TheAdButtonGrantsAReward()
    {
        StartGame();
        int coins = GameData.coins, wood = GameData.wood, population = GameData.maxPopulation;
        // A finished ad pays coin, wood or population, so at least one of them grows. A Skipped
        // result leaves all three as they were.
        string shown = Do("click UIRight/ads", "show UIHint");
        Assert.Contains("支持作者获得", shown);
        Assert.True(GameData.coins > coins || GameData.wood > wood || GameData.maxPopulation > population);
        Assert.False(UnityEngine.Advertisements.Advertisement.isShowing);

        (coins, wood, population) = (GameData.coins, GameData.wood, GameData.maxPopulation);
        new AdsListener().OnUnityAdsDidFinish("Rewarded_Android", UnityEngine.Advertisements.ShowResult.Skipped);
        Assert.Equal((coins, wood, population), (GameData.coins, GameData.wood, GameData.maxPopulation));
    }

    [Fact]
    public void TheBackButtonAsksThenReturnsToTheMenu()
    {
        StartGame();
        // Back asks first, and confirming returns to the menu.
        Assert.Contains("content1: 退出游戏吗？", Do("click UIUp/back", "show UIHint"));
        Assert.Contains("UIMenu/version", Do("click UIHint/show1/confirm1", "wait 0.1", "show"));
    }
}

public class GameOverTests : Session
{
    // Skips past wave 20 so that the game over earns a ticket, then waits for the field to fill.
    void PlayUntilGameOver()
    {
        StartGame();
        for (int i = 0; i < 21; i++)
        {
            Do("click UIRight/skip");
        }
        // Waits at most 60 s, a second at a time, for the GameOver panel.
        for (int i = 0; i < 60 && !Host.Find("GameOver")[0].activeSelf; i++)
        {
            Do("wait 1");
        }
    }

    [Fact]
    public void MoreThanAHundredEnemiesEndTheGameWithTicketsAndExitReturnsToTheMenu()
    {
        // The game over shows one ticket, stores it in luckyNum and clears the enemy list. btn1
        // returns to the menu.
        PlayUntilGameOver();
        Assert.Contains("GameOver/num: 1", Show("GameOver"));
        Assert.Equal(1, GameData.luckyNum);
        Assert.Empty(EnemyManager.waveEnemys);
        Assert.Contains("UIMenu/version", Do("click GameOver/btn1", "wait 0.1", "show"));
    }

    [Fact]
    public void TheGameOverAdReturnsToTheMenuAndTheTicketsReachTheLuckyDraw()
    {
        PlayUntilGameOver();
        // An ad pays its ticket only once watched: one that fails pays nothing.
        UIGameOver gameOver = Object.FindObjectsOfType<UIGameOver>(true).Single();
        // Ads is private and is called through reflection. Starting the ad leaves the ticket count
        // as it was.
        gameOver.GetType().GetMethod("Ads", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gameOver, null);
        Assert.Equal(1, GameData.luckyNum);
        UIGameOver.gameOverAdsListener.OnUnityAdsDidError("failed");
        Do("wait 0.1");
        Assert.Equal(1, GameData.luckyNum);

        // After btn2 and a new game, the lucky draw opens with two tickets. The waves wait: 11 s
        // later the field is still empty.
        Assert.Contains("UIMenu/version", Do("click GameOver/btn2", "wait 0.1", "show"));
        string shown = Do("click btn3", "wait 1", "show UILucky");
        Assert.Contains("luckyNum: 抽奖券：2", shown);
        Do("wait 11");
        Assert.Empty(EnemyManager.waveEnemys);

        // start1 spends both tickets on bonuses, and the result text serves as the assert message.
        // After exit, one second brings the countdown to 9.
        shown = Do("click UILucky/par/start1", "show UILucky");
        Assert.Contains("luckyNum: 抽奖券：0", shown);
        string result = shown.Split('\n').First(l => l.Contains("results/result")).Split(": ")[1].Trim();
        Assert.True(GameData.addAttack + GameData.addAttackSpeed + GameData.addStrength + GameData.addAgile + GameData.addIntelligence > 0, result);
        Assert.Contains("UIUp/time: 9", Do("click UILucky/par/exit", "wait 1", "show UIUp"));
    }

    [Fact]
    public void WithNoTicketsTheWavesStartAtOnce()
    {
        // Without tickets no lucky draw appears, and one second in the countdown reads 9.
        StartGame();
        Assert.DoesNotContain("UILucky", Show());
        Assert.Contains("UIUp/time: 9", Do("wait 1", "show UIUp"));
    }
}
