/*
 * Plays the wave cycle, the challenges and the card draw through clicks and timed waits, reading
 * results from scene text and the enemy list. Each test starts its own game, whose first wave
 * counts down from 10 seconds. Coin starts at 900, and wood, shown as diaText, at 40.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Session
{
    [Fact]
    public void WavesCountDownThenSpawnOneEnemyASecondOnThePath()
    {
        StartGame();
        // The countdown drops one per second: 10 at the start, 5 after 5 s, and 0 after 9.5 s,
        // when the hint gives the first wave's minions 48 hit points.
        Assert.Contains("UIUp/time: 10", Show("UIUp"));
        Assert.Contains("UIUp/time: 5", Do("wait 5", "show UIUp"));
        string shown = Do("wait 4.5", "show");
        Assert.Contains("UIUp/time: 0", shown);
        Assert.Contains("小怪 血量：48", shown);
        // Six seconds later seven Rabbits are out, one a second, counted against the limit of 100.
        Do("wait 6");
        Assert.Equal(7, EnemyManager.waveEnemys.Count);
        Assert.Contains("UIUp/enemyCount: 7 / 100", Show("UIUp"));
        Assert.Contains("UIUp/wave: 1", Show("UIUp"));
        Assert.All(EnemyManager.waveEnemys, e => Assert.IsType<Rabbit>(e));
        // The first enemy has passed the path's first corner at x = -5 and is walking along z
        // toward (-5, 0, 6).
        Vector3 first = EnemyManager.waveEnemys[0].transform.position;
        Assert.Equal(-5, first.x, 3);
        Assert.InRange(first.z, 1, 2);
        string up = "";
        // Polls every half second, for at most 50 s, until wave 2 starts. Its countdown is back at
        // 10 and wave 1's 50 enemies are on the field.
        for (int i = 0; i < 100 && !up.Contains("wave: 2"); i++)
        {
            up = Do("wait 0.5", "show UIUp");
        }
        Assert.Contains("UIUp/time: 10", up);
        Assert.Contains("UIUp/enemyCount: 50 / 100", up);
    }

    [Fact]
    public void SkipSpawnsTheNextWaveAtOnce()
    {
        StartGame();
        // Skip starts wave 2 at once, without the countdown, spawning its first enemy of 66 hit
        // points.
        string shown = Do("click UIRight/skip", "show");
        Assert.Contains("UIUp/wave: 2", shown);
        Assert.Contains("芜湖起飞", shown);
        Assert.Contains("小怪 血量：66", shown);
        Assert.Single(EnemyManager.waveEnemys);
    }
}

public class ChallengeAndCardTests : Session
{
    [Fact]
    public void ChallengesAreTakenInOrderForCoinAndWood()
    {
        StartGame();
        // Challenges go in order, and challenge1 needs 500 coin and 50 wood. The start has the
        // coin but too little wood.
        Assert.Contains("请完成前面的挑战", Do("click UIRight/challenge", "click challenge2", "show UIHint"));
        Assert.Contains("金币不足500或木材不足50", Do("click challenge1", "show UIHint"));
        // With 100 more wood it goes through: coin 900 - 500 = 400, wood 40 + 100 - 50 = 90, and
        // one BullKing of 2222 hit points. A second try is refused.
        UIResources.CalWood(100);
        string shown = Do("click UIRight/challenge", "click challenge1", "show");
        Assert.Contains("挑战怪 BullKing 血量：2222", shown);
        Assert.Contains("coinText: 400", shown);
        Assert.Contains("diaText: 90", shown);
        Assert.IsType<BullKing>(Assert.Single(EnemyManager.waveEnemys));
        Assert.Contains("已挑战", Do("click UIRight/challenge", "click challenge1", "show UIHint"));
    }

    [Fact]
    public void DrawsCostWoodAndShowFourPricedCards()
    {
        StartGame();
        // cardBtn1 costs 5 wood, 40 down to 35, and shows four cards, the first priced 100.
        string shown = Do("click UICard/cardBtn1", "show");
        Assert.Contains("diaText: 35", shown);
        Assert.Equal(4, shown.Split('\n').Count(l => l.Contains("/CardRes#") && l.EndsWith("_Header]")));
        Assert.Contains("cardRes/figureCoin#0: 100", shown);
        // cardBtn2 costs 20 more, leaving 15, which is below the 50 that cardBtn3 asks.
        Assert.Contains("diaText: 15", Do("click UICard/cardBtn2", "show"));
        Assert.Contains("木材不足50", Do("click UICard/cardBtn3", "show UIHint"));
    }

    [Fact]
    public void PointingAtADrawnCardShowsItsInfo()
    {
        StartGame();
        Do("click UICard/cardBtn1");
        // Hovering CardRes#1 fills CardInfo from that card's data. Leaving hides the panel.
        string shown = Do("hover CardRes#1", "show CardInfo");
        string name = FigureName(shown);
        Assert.Contains($"strength: 力量：{Card(name).strength}", shown);
        Assert.Contains($"oneStar: {Card(name).oneStartSkillContent}", shown);
        Assert.DoesNotContain("CardInfo", Do("leave", "show"));
    }

    /// <summary>
    /// Takes the text after "figureName: " on the first CardInfo line that has it.
    /// </summary>
    static string FigureName(string shown) =>
        shown.Split('\n').First(l => l.Contains("CardInfo/figureName: ")).Split(": ")[1].Trim();

    [Fact]
    public void ADoubleTapBuysACardIntoTheBackpackOrIsRefused()
    {
        StartGame();
        string drawn = Do("click UICard/cardBtn1", "show CardRes#0");
        // A drawn card's sprite is the figure's name plus _Header, so the text between "[" and
        // "_Header" finds its data.
        FigureScriptableObject bought = Card(drawn.Split('[')[1].Split("_Header")[0]);
        // A two-tap touch buys the card. The price is taken from 900, the card goes to backpack
        // slot 0, and the draw panel closes.
        string shown = Do("touch CardRes#0 2", "show");
        Assert.Contains($"coinText: {900 - bought.coin}", shown);
        Assert.Contains($"BackpackItem#0 [{bought.header.name}]", shown);
        Assert.DoesNotContain("CardRes", shown);

        // With coin at zero, the purchase is refused.
        UIResources.CalCoin(-GameData.coins);
        Assert.Contains("金币不足", Do("click UICard/cardBtn1", "touch CardRes#0 2", "show UIHint"));

        // Nine cards beside the bought one fill the ten slots. Buying is then refused without
        // charging, leaving exactly the 10000 just added to zero.
        UIResources.CalCoin(10000);
        for (int i = 1; i < 10; i++)
        {
            UIBackpack.Push(new FigureBackpackItem(bought), ItemType.Card);
        }
        Assert.Contains("背包已满", Do("touch CardRes#0 2", "show UIHint"));
        Assert.Equal(10000, GameData.coins);
    }
}
