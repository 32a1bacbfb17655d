/*
 * Covers building, combat and the figure panel through the shared session. Place builds a named
 * figure on a cell and returns it, or null when refused. Card looks up a figure's data. Do plays
 * taps, clicks and waits, and its show command prints scene lines such as path: text, path
 * [sprite] or a name with its position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests : Session
{
    /// <summary>
    /// Reads the build marker's colour, searching inactive renderers too: green on a free cell, red
    /// on a refused one.
    /// </summary>
    static Color Marker => Object.FindObjectsOfType<MeshRenderer>(true).First(r => r.name == "BuildBox(Clone)").material.color;

    [Fact]
    public void BuildingPlacesTheFigureWithItsRulesAndGroups()
    {
        StartGame();
        // A Frost card in the backpack is what the build panel offers. The tap shows it as
        // cardBtn1, with a green marker on the tapped cell.
        UIBackpack.Push(new FigureBackpackItem(Card("Frost")), ItemType.Card);
        string shown = Do("tap 2 3", "show");
        Assert.Contains("Build/cardBtn1 [Frost_Header]", shown);
        Assert.Contains("BuildBox(Clone): green at (2.00, 0.00, 3.00)", shown);
        shown = Do("click Build/cardBtn1", "show");
        Assert.Contains("Frost(Clone): Frost at (2.00, 0.00, 3.00)", shown);
        // Building uses one of the five population and closes the build panel.
        Assert.Contains("population: 1/5", shown);
        Assert.DoesNotContain("Build/", shown);

        // A second Frost is refused: Place returns null and the hint states the rule.
        Assert.Null(Place("Frost", -8, 8));
        Assert.Contains("不能建造相同单位", Show("UIHint"));

        // A tap beside a figure offers its nearest free neighbour.
        UIBackpack.Push(new FigureBackpackItem(Card("Corrosion")), ItemType.Card);
        Assert.Contains("BuildBox(Clone): green at (3.00, 0.00, 3.00)", Do("tap 2.6 3.1", "show"));
        // Frost and Corrosion together activate their group, so every built figure reports
        // activeGroup.
        Assert.Contains("激活[冰蚀]", Do("click Build/cardBtn2", "show UIHint"));
        Assert.True(GameData.pushFigures.All(f => f.activeGroup));
        // A tap at (2.9, 2.45), against the two built cells, turns the marker red.
        Do("tap 2.9 2.45");
        Assert.Equal(Color.red, Marker);

        // With two figures built, Coffin_Red does not fit the remaining population and is refused
        // with the population hint.
        Assert.Null(Place("Coffin_Red", -8, -8));
        Assert.Contains("没有足够的人口", Show("UIHint"));
    }
}

public class CombatTests : Session
{
    /// <summary>
    /// Matched by index with the cells array below: figure i is placed at cells[i].
    /// </summary>
    static readonly string[] Figures = { "AgileTower", "Corrosion", "Frost", "AcquireChan", "Coffin_Black", "Insect", "Coffin_Red", "Aex", "CrabMonster" };

    [Fact]
    public void EveryFigureAttacksEnemiesInRangeAndKillsPay()
    {
        StartGame();
        // Nine figures need more than the starting five population, so the maximum is raised by 20
        // first.
        UIResources.CalPopulation(20);
        float[][] cells = { new[] { -3f, 2 }, new[] { -3f, 4 }, new[] { -7f, 2 }, new[] { -7f, 4 }, new[] { -3f, -2 }, new[] { -7f, -2 }, new[] { 0f, 4 }, new[] { 1f, -3 }, new[] { -3f, 8 } };
        for (int i = 0; i < Figures.Length; i++)
        {
            Assert.NotNull(Place(Figures[i], cells[i][0], cells[i][1]));
        }
        // The added coin and wood pay for both challenges, clicked in the required order, which
        // add challenge enemies to the field.
        UIResources.CalCoin(20000);
        UIResources.CalWood(1000);
        Do("click UIRight/challenge", "click challenge1", "click UIRight/challenge", "click challenge2");
        int coins = GameData.coins;
        // Five seconds in, a damage number has appeared. After 35 more seconds every figure is in
        // the damage ranking, so each one hit something. Kills have paid coin, and killed Rabbits
        // sit in their pool.
        Assert.Contains("UINums/PhysicalNum(Clone)", Do("wait 5", "show UINums"));
        Do("wait 35", "click UILeft/harm");
        string shown = Show("UILeft");
        Assert.All(Figures, name => Assert.Contains($"figureName: {name}", shown));
        Assert.True(GameData.coins > coins);
        Assert.True(EnemyManager.enemyTypesPool["Rabbit"].Count() > 0);
    }
}

public class FigurePanelTests : Session
{
    [Fact]
    public void TappingAFigureShowsItsPanelsAndTappingElsewhereHidesThem()
    {
        StartGame();
        Place("Frost", 2, 3);
        // Tapping Frost's cell opens its info: attack 30-30, intelligence 30 and only one star.
        // Backpack slot 2 is unlocked and slot 3 locked, and a white DrawHalfCycle is centred on
        // the figure.
        string shown = Do("tap 2 3", "show");
        Assert.Contains("FigureInfo/figureName: Frost", shown);
        Assert.Contains("FigureInfo/attack: 30-30", shown);
        Assert.Contains("FigureInfo/intelligence: 30", shown);
        Assert.Contains("FigureInfo/mainAttribute [MainIntelligence]", shown);
        Assert.Contains("FigureInfo/start/star#0 [Star]", shown);
        Assert.DoesNotContain("star#1", shown);
        Assert.Contains("FigureBackpackItem#2 [Unlock]", shown);
        Assert.Contains("FigureBackpackItem#3 [Lock]", shown);
        Assert.Contains("DrawHalfCycle: RGBA(1, 1, 1, 1) at (2.00, 0.00, 3.00)", shown);

        // infoBtn and groupBtn show one plane at a time. Pressing infoBtn while the group plane is
        // up hides it, and a tap on an empty cell closes every panel.
        Assert.Contains("FigureInfoPlane/physical1: 100", Do("click FigureInfo/infoBtn", "show"));
        shown = Do("click FigureInfo/groupBtn", "show");
        Assert.Contains("GroupPlane/groupName: 冰蚀", shown);
        Assert.DoesNotContain("FigureInfoPlane/", shown);

        Assert.DoesNotContain("GroupPlane/", Do("click FigureInfo/infoBtn", "show"));
        Assert.Contains("GroupPlane/groupName: 冰蚀", Do("click FigureInfo/groupBtn", "show"));
        shown = Do("tap -8 8", "show");
        Assert.DoesNotContain("FigureInfo/", shown);
        Assert.DoesNotContain("GroupPlane/", shown);
    }

    [Fact]
    public void MoveTakesTheFigureToAFreeCellOnly()
    {
        StartGame();
        Figure frost = Place("Frost", 2, 3);
        Place("Corrosion", 3, 3);
        // The first move goes to the free cell (-2, 5) and updates both the transform and
        // buildPos.
        Do("tap 2 3", "click FigureInfo/moveBtn", "tap -2 5");
        Assert.Equal(new Vector3(-2, 0, 5), frost.transform.position);
        Assert.Equal(new Vector3(-2, 0, 5), frost.buildPos);

        // The second move aims beside Corrosion's cell. It is refused with a red marker, and Frost
        // keeps its place.
        Do("tap -2 5", "click FigureInfo/moveBtn", "tap 3.6 3");
        Assert.Equal(new Vector3(-2, 0, 5), frost.transform.position);
        Assert.Equal(Color.red, Object.FindObjectsOfType<MeshRenderer>(true).First(r => r.name == "BuildBox(Clone)").material.color);
    }

    [Fact]
    public void SellingPaysBackByQualityAndStarsFreesPopulationAndEndsTheGroup()
    {
        StartGame();
        Place("Frost", 2, 3);
        Figure corrosion = Place("Corrosion", 3, 3);
        Assert.True(corrosion.activeGroup);
        // One-star Frost sells for 80 on top of the starting 900 and frees its population, leaving
        // 1 of 5 in use. Corrosion loses its group.
        string shown = Do("tap 2 3", "click FigureInfo/sellBtn", "show");
        Assert.Contains($"coinText: {900 + 80}", shown);
        Assert.Contains("population: 1/5", shown);
        Assert.DoesNotContain("Frost(Clone)", shown);
        Assert.False(corrosion.activeGroup);
    }
}
