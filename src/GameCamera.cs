/// <summary>
/// 游戏摄像机：拖动物品、打开指南或设置时不能移动
/// </summary>
public static class GameCamera
{
    public static bool canMove = true;
}
