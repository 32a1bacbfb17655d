/// <summary>
/// 背包物品（卡牌或装备）
/// </summary>
public class BackpackItem
{
    public ItemType itemType; //类型
    public int coin; //卖出价格
}
