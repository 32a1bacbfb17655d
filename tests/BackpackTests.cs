/*
 * Drives the backpack UI through scripted pointer input and checks backpack slots, figure
 * equipment, shown stats and coins. Each test starts a game, fills slots with UIBackpack.Push,
 * runs input steps with Do and reads shown text back. Equi builds an equipment item from
 * EquiManager.equiPool with one chosen extra stat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BackpackTests : Session
{
    static EquiBackpackItem Equi(string name, EquiType type = EquiType.None, float value = 0) =>
        new EquiBackpackItem(EquiManager.equiPool[name]) { equiType = type, typeValue = value };

    [Fact]
    public void MergeTurnsTwoPiecesOfOneQualityIntoOneOfTheNext()
    {
        StartGame();
        UIBackpack.Push(Equi("Sword"));
        UIBackpack.Push(Equi("Boots"));
        // After the merge exactly one slot may hold an item, and it must be equipment at
        // Quality.R.
        Do("click UIBackpack/synthetic");
        EquiBackpackItem merged = Assert.IsType<EquiBackpackItem>(Assert.Single(UIBackpack.GetBackpackItems(), i => i != null));
        Assert.Equal(Quality.R, merged.equi.quality);
    }

    [Fact]
    public void DraggingSwapsSlotsEquipsAFigureTakesOffAndSells()
    {
        StartGame();
        Figure frost = Place("Frost", 2, 3);
        UIBackpack.Push(Equi("Sword", EquiType.AttackNum, 20));
        // Dragging from slot 0 onto the empty slot 4 moves the Sword, so slot 0 becomes null.
        Do("hold BackpackItem#0", "move BackpackItem#4", "release");
        Assert.Null(UIBackpack.GetBackpackItems()[0]);
        Assert.Contains("BackpackItem#4 [Sword_Icon]", Show("UIBackpack"));

        // Tapping Frost's cell makes FigureInfo show it: the Sword's AttackNum 20 gives strength
        // 20 and attack 50-50 with a green +20, against strength 10 and 30-30 once it is taken
        // off.
        string shown = Do("tap 2 3", "hold BackpackItem#4", "move FigureBackpackItem#1", "release", "show FigureInfo");
        Assert.Contains("FigureBackpackItem#1 [Sword_Icon]", shown);
        Assert.Contains("strength: 20", shown);
        Assert.Contains("attack: 50-50 <color=#00FF00>+20</color>", shown);
        Assert.Null(UIBackpack.GetBackpackItems()[4]);

        UIBackpack.Push(new FigureBackpackItem(Card("Frost")), ItemType.Card);
        // Dropping the equipped Sword on slot 0, which holds a Frost card, changes nothing: the
        // card stays and the figure keeps the Sword.
        Do("hold FigureBackpackItem#1", "move BackpackItem#0", "release", "wait 1");
        Assert.IsType<FigureBackpackItem>(UIBackpack.GetBackpackItems()[0]);
        Assert.IsType<EquiBackpackItem>(frost.items[1]);

        shown = Do("hold FigureBackpackItem#1", "move BackpackItem#2", "release", "show FigureInfo");
        Assert.Contains("strength: 10", shown);
        Assert.Contains("attack: 30-30", shown);
        Assert.Null(frost.items[1]);

        // The expected coin text is built before Do runs, so the sale must add exactly 50 coins.
        Assert.Contains($"coinText: {GameData.coins + 50}", Do("hold BackpackItem#2", "move UIRight/Store", "release", "show UIResources"));
        Assert.Null(UIBackpack.GetBackpackItems()[2]);
    }

    [Fact]
    public void DroppingOnTheGroundAsksBeforeDiscarding()
    {
        StartGame();
        UIBackpack.Push(Equi("Sword"));
        // Dropping on the ground only opens the hint; the item stays until confirm1 is clicked.
        Assert.Contains("content1: 是否丢弃？", Do("hold BackpackItem#0", "move -8 8", "release", "show UIHint"));
        Assert.NotNull(UIBackpack.GetBackpackItems()[0]);
        Do("click UIHint/show1/confirm1");
        Assert.Null(UIBackpack.GetBackpackItems()[0]);
    }

    [Fact]
    public void ADoubleTapOnACardUpgradesItsPlacedFigure()
    {
        StartGame();
        Figure frost = Place("Frost", 2, 3);
        UIBackpack.Push(new FigureBackpackItem(Card("Frost")), ItemType.Card);
        // The card is used up and the placed Frost goes to level 2 with attack above 30, equal to
        // its intelligence.
        Do("touch BackpackItem#0 2");
        Assert.Equal(2, frost.lv);
        Assert.InRange(frost.strength, 20, 30);
        Assert.Equal(frost.intelligence, frost.attackNum);
        Assert.True(frost.attackNum > 30);
        Assert.Null(UIBackpack.GetBackpackItems()[0]);
    }

    [Fact]
    public void PointingAtEquipmentShowsItsStats()
    {
        StartGame();
        UIBackpack.Push(Equi("Staff", EquiType.Magic2, 0.05f));
        // The Staff's Magic2 value 0.05 is shown as +5 %; after leave the panel is hidden.
        string shown = Do("hover BackpackItem#0", "show EquiInfoPlane");
        Assert.Contains("equiName: 法杖", shown);
        Assert.Contains("intelligence: 智力：25", shown);
        Assert.Contains("describe: 额外属性：魔法暴击+5 %", shown);
        Assert.DoesNotContain("EquiInfoPlane", Do("leave", "show"));
    }
}
