/*
 * Keeps the coin, wood and population labels in step with GameData. The static methods change the
 * totals and redraw through the instance set in Init. Start passes zero deltas only to draw the
 * initial values.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResources : UIBase {

    private static UIResources _instance;
    public Text coinText;
    public Text diaText;
    public Text population;

    private void Start() {
        CalCoin(0);
        CalWood(0);
        Population(0);
    }

    public override void Disable() { }

    public override void Enable() { }

    public override void Init() {
        _instance = this;
    }

    public static void CalCoin(int num) {
        GameData.coins += num;
        _instance.coinText.text = GameData.coins.ToString();
    }

    public static void CalWood(int num) {
        GameData.wood += num;
        _instance.diaText.text = GameData.wood.ToString();
    }

    public static void CalPopulation(int num) {
        GameData.maxPopulation += num;
        _instance.population.text = $"{GameData.curPopulation}/{GameData.maxPopulation}";
    }

    /// <summary>
    /// Takes cur slots only if they fit in the free capacity. Example: max 10, current 8: cur 2
    /// succeeds, but cur 3 returns false and changes nothing.
    /// </summary>
    public static bool Population(int cur) {
        if (GameData.maxPopulation - GameData.curPopulation >= cur) {
            GameData.curPopulation += cur;
            _instance.population.text = $"{GameData.curPopulation}/{GameData.maxPopulation}";
            return true;
        }
        return false;
    }
}
