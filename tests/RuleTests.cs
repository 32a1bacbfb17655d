/*
 * Checks the game's numeric rules: wave scaling, the enemy path, damage, slows and kills, figure
 * attack and sell values, groups and stars, and the economy of draws, ads, merging, population,
 * ranking and pools. Most tests start a game, place figures, call the static managers or a
 * component directly, and read fields instead of scene text. Private members are reached through
 * reflection, as Call does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WaveRuleTests : Session
{
    /// <summary>
    /// Nineteen skips each spawn a wave's first enemy at once, filling the field with enemies from
    /// waves 2 to 20.
    /// </summary>
    [Fact]
    public void EliteBossAndSpecialBossWavesScaleHealthRewardsAndRotateTheEnemy()
    {
        StartGame();
        for (int wave = 2; wave <= 20; wave++)
        {
            Do("click UIRight/skip");
        }
        List<Enemy> field = EnemyManager.waveEnemys;
        Assert.Contains(field, e => (e.coin, e.wood, e.hp) == (4, 0, 84f));
        // Elites are scaled 3 and bosses 5. The elite here is a Rabbit worth 25 coin and 10 wood,
        // with 396 hit points once rounded to two decimals.
        Enemy elite = field.First(e => e.transform.localScale.x == 3);
        Assert.IsType<Rabbit>(elite);
        Assert.Equal((25, 10, 396f), (elite.coin, elite.wood, (float)System.Math.Round(elite.hp, 2)));
        // The boss is a Bat worth 500 coin and 200 wood with 3931.2 hit points. An elite Bat of
        // 1995.84 is out as well.
        Enemy boss = field.First(e => e.transform.localScale.x == 5);
        Assert.IsType<Bat>(boss);
        Assert.Equal((500, 200), (boss.coin, boss.wood));
        Assert.Equal(3931.2, boss.hp, 1);
        Assert.Contains(field, e => e is Bat && e.transform.localScale.x == 3 && System.Math.Abs(e.hp - 1995.84) < 0.1);
        // Exactly one of the three special boss kinds is out, with 12096 hit points and population
        // 1. The hint names each halo exactly when the matching HaloPhysical or HaloMagic
        // component is on it.
        Enemy special = field.Single(e => e is BullKing || e is Monster || e is CrabMonsterEnemy);
        Assert.Equal(12096, special.hp, 0);
        Assert.Equal(1, special.population);
        string hint = Show("UIHint/content3");
        Assert.Equal(hint.Contains("物理减伤"), special.GetComponent<HaloPhysical>() != null);
        Assert.Equal(hint.Contains("魔法减伤"), special.GetComponent<HaloMagic>() != null);
        string shown = Show("UIHint/content3");
        // The hint lists the elite at 396 and the boss at 3931, rounded.
        Assert.Contains("精英 血量：396", shown);
        Assert.Contains("BOSS 血量：3931", shown);
        Assert.Contains("特殊BOSS", shown);
        // Skipped to, the special boss wave starts no countdown of its own beside the running one.
        Assert.Contains("UIUp/wave: 20", Show("UIUp"));
    }

    [Fact]
    public void EnemiesWalkThePathThenLoopTheOuterRoute()
    {
        StartGame();
        // The walker runs on its own. Its private _targetPos is sampled every 0.01 s for at most
        // 600 steps, and each change is recorded as a corner until ten are held.
        EnemyNav nav = Attach<EnemyNav>("Walker");
        nav.Init(30);
        FieldInfo target = typeof(EnemyNav).GetField("_targetPos", BindingFlags.NonPublic | BindingFlags.Instance);
        List<Vector3> corners = new List<Vector3> { (Vector3)target.GetValue(nav) };
        for (int frame = 0; frame < 600 && corners.Count < 10; frame++)
        {
            Do("wait 0.01");
            if ((Vector3)target.GetValue(nav) != corners.Last())
            {
                corners.Add((Vector3)target.GetValue(nav));
            }
        }
        // The corners run from (-5, 0, 0) through the path's turns into the outer square. (-11, 0,
        // 10) comes up a second time, which shows that the route loops.
        Assert.Equal(0, nav.transform.eulerAngles.y, 1);
        Assert.Equal(new[] { new Vector3(-5, 0, 0), new Vector3(-5, 0, 6), new Vector3(5, 0, 6), new Vector3(5, 0, -5), new Vector3(-11, 0, -5),
            new Vector3(-11, 0, 10), new Vector3(9, 0, 10), new Vector3(9, 0, -9), new Vector3(-11, 0, -9), new Vector3(-11, 0, 10) }, corners);
    }
}

public class EnemyRuleTests : Session
{
    /// <summary>
    /// The figure passed as the damage source in every Injured call.
    /// </summary>
    Figure _frost;

    /// <summary>
    /// Starts a game, places Frost at (8, 8) and creates one enemy of the given kind and hit points
    /// at (-8, 0, -8). Its kill pays 30 coin, 7 wood and 2 population, as the kill test checks.
    /// </summary>
    Enemy Boss(string key, float hp)
    {
        StartGame();
        _frost = Place("Frost", 8, 8);
        Enemy enemy = CheckpointManager.CreateOneEnemy(key, hp, 30, 7, 2, 1);
        enemy.transform.position = new Vector3(-8, 0, -8);
        return enemy;
    }

    [Fact]
    public void DamageIsReducedByHalosAndAmplifiedForAWhile()
    {
        Enemy enemy = Boss("Rabbit", 1000);
        // Damage is scaled by these divisors: 100 / 1.25 = 80 physical and 100 / 2 = 50 magic,
        // leaving 870.
        enemy.physical = 1.25f;
        enemy.magic = 2;
        enemy.InjuredPhysical(_frost, 100);
        enemy.InjuredMagic(_frost, 100);
        Assert.Equal(1000 - 80 - 50, enemy.hp);
        // EdPercent(1, 0.1) adds 10% to damage taken for 1 s. With physical back at 1, 100 becomes
        // 110 and 870 drops to 760. After 1.1 s the bonus is gone, and 100 brings it to 660.
        enemy.EdPercent(1, 0.1f);
        enemy.physical = 1;
        enemy.InjuredPhysical(_frost, 100);
        Assert.Equal(870 - 110, enemy.hp, 3);
        Do("wait 1.1");
        enemy.InjuredPhysical(_frost, 100);
        Assert.Equal(660, enemy.hp, 3);
    }

    [Fact]
    public void SlowsWearOff()
    {
        Enemy enemy = Boss("Rabbit", 1000);
        // SlowDownTime(1, 0.9) puts the nav speed at 0.9 for one second, and it is back at 1
        // afterwards.
        enemy.SlowDownTime(1, 0.9f);
        Assert.Equal(0.9f, enemy.GetComponent<EnemyNav>().moveSpeed, 4);
        Do("wait 1.1");
        Assert.Equal(1, enemy.GetComponent<EnemyNav>().moveSpeed);

        // A Retron on the enemy's spot slows it to 0.5 by 0.5 s, and two seconds later the speed
        // is restored.
        Attach<Retron>("Retron").Init(_frost, enemy.transform.localPosition, 0, 0.5f, false);
        Do("wait 0.5");
        Assert.Equal(0.5f, enemy.GetComponent<EnemyNav>().moveSpeed, 4);
        Do("wait 2");
        Assert.Equal(1, enemy.GetComponent<EnemyNav>().moveSpeed);
    }

    [Fact]
    public void AKillPaysOnceAndPooledEnemiesReturnToTheirPool()
    {
        Enemy enemy = Boss("Rabbit", 50);
        int coins = GameData.coins, wood = GameData.wood, population = GameData.maxPopulation;
        // Hit points are 50, so the first 60 kills. The second hit adds nothing, since the
        // asserted rewards are counted once.
        enemy.InjuredPhysical(_frost, 60);
        enemy.InjuredPhysical(_frost, 60);
        Assert.Equal((coins + 30, wood + 7, population + 2), (GameData.coins, GameData.wood, GameData.maxPopulation));
        // Die returns true here, and the enemy has left waveEnemys and the counter. 1.1 s later it
        // is inactive and on top of the Rabbit pool.
        Assert.True(enemy.Die());
        Assert.Empty(EnemyManager.waveEnemys);
        Assert.Contains("enemyCount: 0 / 100", Show("UIUp"));
        Do("wait 1.1");
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Same(enemy.gameObject, EnemyManager.enemyTypesPool["Rabbit"].Pop());

        // A BullKing killed the same way is destroyed, not pooled, by 3.1 s.
        Enemy boss = CheckpointManager.CreateOneEnemy("BullKing", 10, 0, 0, 0, 1);
        boss.InjuredMagic(_frost, 20);
        Do("wait 3.1");
        Assert.True(boss == null);
    }
}

public class FigureRuleTests : Session
{
    [Fact]
    public void AttackFollowsTheMainAttributeAndTheIntervalHasAFloor()
    {
        // Attack follows each figure's main attribute: AgileTower 30, Aex 100. AgileTower's
        // interval is 100/103.
        StartGame();
        Figure agile = Place("AgileTower", 2, 3);
        Figure aex = Place("Aex", -2, 3);
        Assert.Equal(30, agile.attackNum);
        Assert.Equal(100, aex.attackNum);
        Assert.Equal(100f / 103, agile.attackSpeed, 4);
        // Bonuses add up: 30 + 5 from GameData.addAttack + 10 added agility = 45.
        GameData.addAttack = 5;
        agile.addAgrleNum = 10;
        Assert.Equal(45, agile.CalculateAttackNum(agile.figure));
        // However large the extra attack speed, the interval stops at 0.2.
        agile.otherAttackSpeed = 1000;
        agile.CalculateAttackSpeed(100);
        Assert.Equal(0.2f, agile.attackSpeed);
    }

    [Fact]
    public void TheLuckyAttributeBonusesReachABuiltFigure()
    {
        StartGame();
        (GameData.addStrength, GameData.addAgile, GameData.addIntelligence) = (2, 10, 3);
        // The draw bonuses are in GameData before Corrosion is built, so its strength, agility and
        // intelligence read 32, 20 and 13. Its attack of 32 follows strength, and its interval is
        // 100/102.
        Figure figure = Place("Corrosion", 2, 3);
        Assert.Equal((32, 20, 13, 32), (figure.strength, figure.agrle, figure.intelligence, figure.attackNum));
        Assert.Equal(100f / 102, figure.attackSpeed, 4);
    }

    [Fact]
    public void WearingAndTakingOffEveryKindOfEquipmentRestoresTheStats()
    {
        StartGame();
        Figure figure = Place("Insect", 2, 3);
        // Tapping the figure selects it, so UIFigureInfo's slot 2 acts on this figure.
        Do("tap 2 3");
        // A snapshot of every stat that equipment may touch, joined into one string for
        // comparison.
        string Stats() => string.Join(",", new object[] { figure.strength, figure.agrle, figure.intelligence, figure.attackNum, figure.attackSpeed,
            figure.addAttackNum, figure.addStrengthNum, figure.addAgrleNum, figure.addIntelligenceNum, figure.otherAttackSpeed,
            figure.physical1, figure.physical2, figure.physical3, figure.magic1, figure.magic2, figure.magic3, figure.cooling });
        string before = Stats();
        foreach (EquiType type in System.Enum.GetValues<EquiType>())
        {
            // Armor is given each EquiType in turn with value 30. Wearing it changes the snapshot,
            // and taking it off restores it exactly.
            UIFigureInfo.Push(new EquiBackpackItem(EquiManager.equiPool["Armor"]) { equiType = type, typeValue = 30 }, 2);
            Assert.NotEqual(before, Stats());
            UIFigureInfo.Pop(2);
            Assert.Equal(before, Stats());
        }
    }

    [Fact]
    public void SellPricesFollowQualityAndStars()
    {
        StartGame();
        // Max population rises to 15. Insect and CrabMonster together use 6.
        UIResources.CalPopulation(10);
        Figure insect = Place("Insect", 2, 3);
        insect.lv = 2;
        Figure crab = Place("CrabMonster", -2, 3);
        crab.lv = 3;
        Assert.Equal("6/15", $"{GameData.curPopulation}/{GameData.maxPopulation}");
        int coins = GameData.coins;
        // Insect at two stars sells for 280 and CrabMonster at three for 1200. Both free their
        // population, leaving 0 of 15.
        Do("tap 2 3", "click FigureInfo/sellBtn");
        Assert.Equal(coins + 280, GameData.coins);
        Do("tap -2 3", "click FigureInfo/sellBtn");
        Assert.Equal(coins + 280 + 1200, GameData.coins);
        Assert.Contains("population: 0/15", Show("UIResources"));
    }

    [Fact]
    public void GroupsBuffPartnersAndThreeStarsAddTheirSkill()
    {
        StartGame();
        UIResources.CalPopulation(10);
        Figure black = Place("Coffin_Black", 2, 3);
        Figure red = Place("Coffin_Red", -2, 3);
        // The two Coffins form a group: both get magic1 1.3, and Coffin_Red also gets magic2 0.05.
        Assert.Equal((1.3f, 1.3f), (black.magic1, red.magic1));
        Assert.Equal(0.05f, red.magic2, 4);

        // Each duplicate Black card, bought from backpack slot 0 with a two-tap touch, adds a
        // star: 2, then 3.
        for (int star = 2; star <= 3; star++)
        {
            UIBackpack.Push(new FigureBackpackItem(black.figure), ItemType.Card);
            Do("touch BackpackItem#0 2");
            Assert.Equal(star, black.lv);
        }
        // At three stars the group skill sets magic3 to 2 on both partners.
        Assert.Equal((2f, 2f), (black.magic3, red.magic3));

        // Selling Coffin_Black takes the buff off Coffin_Red, putting magic1 back to 1, and ends
        // the group.
        Do("tap 2 3", "click FigureInfo/sellBtn");
        Assert.Equal(1, red.magic1, 4);
        Assert.False(red.activeGroup);
    }
}

public class EconomyRuleTests : Session
{
    [Fact]
    public void TheLuckyDrawAfterAnAdDoublesEachBonus()
    {
        // Six tickets are set before the new game, so the lucky draw opens with them.
        GameData.luckyNum = 6;
        Do("click btn3", "wait 1");
        UILucky lucky = Object.FindObjectsOfType<UILucky>(true).Single();
        // Start2 is private and starts the draw's ad path. A Skipped result spends no tickets and
        // grants no bonus.
        Call<object>(lucky, "Start2");
        lucky.OnUnityAdsDidFinish("Rewarded_Android", UnityEngine.Advertisements.ShowResult.Skipped);
        Assert.Contains("luckyNum: 抽奖券：6", Do("wait 0.1", "show UILucky"));
        Assert.Equal(0, GameData.addAttack + GameData.addAttackSpeed + GameData.addStrength + GameData.addAgile + GameData.addIntelligence);

        // Clicking start2 spends all six tickets with every bonus doubled: attack comes in steps
        // of 10 and attributes in steps of 4.
        string shown = Do("click UILucky/par/start2", "show UILucky");
        Assert.Contains("luckyNum: 抽奖券：0", shown);
        Assert.Equal(0, GameData.addAttack % 10);
        Assert.Equal(0, GameData.addStrength % 4);
        Assert.Equal(0, GameData.addAgile % 4);
        Assert.Equal(0, GameData.addIntelligence % 4);
        // Each draw gives one unit (5 attack, 0.05 attack speed or 2 of an attribute), and
        // doubling makes it two, so the units sum to 6 × 2 = 12.
        Assert.Equal(6 * 2, GameData.addAttack / 5 + System.MathF.Round(GameData.addAttackSpeed / 0.05f) + (GameData.addStrength + GameData.addAgile + GameData.addIntelligence) / 2);
    }

    /// <summary>
    /// Invokes a private instance method by name with the given arguments and casts its result.
    /// </summary>
    static T Call<T>(object target, string method, params object[] args) =>
        (T)target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

    [Fact]
    public void CardDrawOddsFollowTheirRarityWeights()
    {
        StartGame();
        Do("wait 0.1");
        UICard card = Object.FindObjectsOfType<UICard>(true)[0];
        // Runs the private PushCardRes 4000 times with the given weights and counts each quality
        // drawn.
        Dictionary<Quality, int> Draws(params int[] weights) =>
            Enumerable.Range(0, 4000).Select(_ => Call<FigureScriptableObject>(card, "PushCardRes", (object)weights).quality)
                .GroupBy(q => q).ToDictionary(g => g.Key, g => g.Count());
        // Weights 90/10/0/0 give only N and R, with R near 10% of 4000 = 400, accepted from 300 to
        // 500.
        Dictionary<Quality, int> cheap = Draws(90, 10, 0, 0);
        Assert.Equal(new[] { Quality.N, Quality.R }, cheap.Keys.OrderBy(q => q));
        Assert.InRange(cheap[Quality.R], 300, 500);
        // Weights 20/60/17/3 expect 800, 2400, 680 and 120, and each count is checked in a band
        // around its value.
        Dictionary<Quality, int> dear = Draws(20, 60, 17, 3);
        Assert.InRange(dear[Quality.N], 700, 900);
        Assert.InRange(dear[Quality.R], 2240, 2560);
        Assert.InRange(dear[Quality.SR], 580, 780);
        Assert.InRange(dear[Quality.SSR], 70, 170);
    }

    [Fact]
    public void DrawnCardsAreMarkedForAnUpgradeOrAGroupAndBuyingOneUpgrades()
    {
        StartGame();
        // Redraws up to 30 times until the built Frost's card and its group partner Corrosion's
        // card are both on show.
        Figure frost = Place("Frost", 2, 3);
        UIResources.CalWood(1000);
        string shown = "";
        for (int i = 0; i < 30 && !(shown.Contains("[Frost_Header]") && shown.Contains("[Corrosion_Header]")); i++)
        {
            shown = Do("click UICard/cardBtn1", "show UICard");
        }
        Transform[] cards = Host.Find("CardRes").Select(go => go.transform).ToArray();
        // Child 0 marks a card that upgrades a built figure and is active only on Frost. Child 1
        // marks a group partner and is active only on Corrosion.
        foreach (Transform c in cards)
        {
            string name = c.GetComponent<UnityEngine.UI.Image>().sprite.name;
            Assert.Equal(name == "Frost_Header", c.GetChild(0).gameObject.activeSelf);
            Assert.Equal(name == "Corrosion_Header", c.GetChild(1).gameObject.activeSelf);
        }
        int index = System.Array.FindIndex(cards, c => c.GetComponent<UnityEngine.UI.Image>().sprite.name == "Frost_Header");
        // Buying the Frost card raises Frost to two stars and leaves the backpack empty.
        Do($"touch CardRes#{index} 2");
        Assert.Equal(2, frost.lv);
        Assert.All(UIBackpack.GetBackpackItems(), Assert.Null);
    }

    [Fact]
    public void TheAdRewardIsMostlyCoinSometimesWoodRarelyPopulationAndGrowsWithWaves()
    {
        StartGame();
        int coin = 0, wood = 0, population = 0;
        // Over 2000 finished ads, the coin, wood and population counts must add up to 2000. Coin
        // paid is 200 to 1000, and wood 30 to 100.
        for (int i = 0; i < 2000; i++)
        {
            (int c, int w, int p) = (GameData.coins, GameData.wood, GameData.maxPopulation);
            new AdsListener().OnUnityAdsDidFinish("Rewarded_Android", UnityEngine.Advertisements.ShowResult.Finished);
            if (GameData.coins > c) { coin++; Assert.InRange(GameData.coins - c, 200, 1000); }
            if (GameData.wood > w) { wood++; Assert.InRange(GameData.wood - w, 30, 100); }
            if (GameData.maxPopulation > p) { population++; }
        }
        Assert.Equal(2000, coin + wood + population);
        // Coin comes roughly 70% of the time, wood roughly 29%, and population about 1%.
        Assert.InRange(coin, 1300, 1500);
        Assert.InRange(wood, 500, 660);
        Assert.InRange(population, 5, 40);

        // After ten skips a coin reward is 400 to 2000, twice the earlier band. The loop repeats
        // ads until one pays coin.
        for (int i = 0; i < 10; i++)
        {
            Do("click UIRight/skip");
        }
        int before = GameData.coins;
        while (GameData.coins == before)
        {
            new AdsListener().OnUnityAdsDidFinish("Rewarded_Android", UnityEngine.Advertisements.ShowResult.Finished);
        }
        Assert.InRange(GameData.coins - before, 400, 2000);
    }

    [Fact]
    public void MergeNeedsTwoPiecesOfOneQualityBelowSSR()
    {
        StartGame();
        // Sword, Staff and two Crowns give no merge, so all four remain.
        UIBackpack.Push(new EquiBackpackItem(EquiManager.equiPool["Sword"]));
        UIBackpack.Push(new EquiBackpackItem(EquiManager.equiPool["Staff"]));
        UIBackpack.Push(new EquiBackpackItem(EquiManager.equiPool["Crown"]));
        UIBackpack.Push(new EquiBackpackItem(EquiManager.equiPool["Crown"]));
        Do("click UIBackpack/synthetic");
        Assert.Equal(4, UIBackpack.GetBackpackItems().Count(i => i != null));
        // With Armor added, Armor and Staff are taken and a Bow appears ahead of the two Crowns,
        // which stay unmerged as SSR. Sword stays as well.
        UIBackpack.Push(new EquiBackpackItem(EquiManager.equiPool["Armor"]));
        Do("click UIBackpack/synthetic");
        Assert.Equal(new[] { "Sword", "Bow", "Crown", "Crown" },
            UIBackpack.GetBackpackItems().OfType<EquiBackpackItem>().Select(e => e.equi.name));
    }

    [Fact]
    public void PopulationIsSpentOnlyWithinTheMaximum()
    {
        StartGame();
        // Population(n) spends n only within the maximum: 5 of 5 fits and one more does not.
        // Raising the maximum to 6 lets it through, and a negative count gives back, leaving 4 of
        // 6.
        Assert.True(UIResources.Population(5));
        Assert.False(UIResources.Population(1));
        UIResources.CalPopulation(1);
        Assert.True(UIResources.Population(1));
        Assert.True(UIResources.Population(-2));
        Assert.Contains("population: 4/6", Show("UIResources"));
    }

    [Fact]
    public void TheRankingKeepsFiguresOrderedAsDamageComesIn()
    {
        StartGame();
        UIResources.CalPopulation(10);
        Figure a = Place("Frost", 5, 8), b = Place("Corrosion", 7, 8), c = Place("AgileTower", 9, 8);
        // Totals come to Frost 25, Corrosion 20 and AgileTower 35, so the ranking reads
        // AgileTower, Frost, Corrosion.
        UILeft.UpdateHarm(a, 10);
        UILeft.UpdateHarm(b, 20);
        UILeft.UpdateHarm(a, 15);
        UILeft.UpdateHarm(c, 5);
        UILeft.UpdateHarm(c, 30);
        string shown = Do("click UILeft/harm", "show UILeft");
        string[] names = shown.Split('\n').Where(l => l.Contains("/figureName: ")).Select(l => l.Split(": ")[1].Trim()).ToArray();
        Assert.Equal(new[] { "AgileTower", "Frost", "Corrosion" }, names);
    }

    [Fact]
    public void PoolHandsBackTheOldestFirstAndCopiesItsTemplateWhenEmpty()
    {
        StartGame();
        GameObject template = new GameObject("Template");
        // The pool is first in, first out: first comes back before second. Once empty it makes an
        // inactive clone of its template. A pool built without a template returns null when empty.
        Pool<GameObject> pool = new Pool<GameObject>(template, 0);
        GameObject first = new GameObject("first"), second = new GameObject("second");
        pool.Push(first);
        pool.Push(second);
        Assert.Same(first, pool.Pop());
        Assert.Same(second, pool.Pop());
        GameObject copy = pool.Pop();
        Assert.Equal("Template(Clone)", copy.name);
        Assert.False(copy.activeSelf);
        Assert.Null(new Pool<GameObject>().Pop());
    }
}
