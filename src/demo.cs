using UnityEngine;

public class demo : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 跳到上古战场视频特效模型合集
    /// </summary>
    public void GoURL_FX()
    {
        Application.OpenURL("https://store.example/lists/fx-collection");
    }
    /// <summary>
    /// 跳到上古战场游戏模型合集
    /// </summary>
    public void GoURL_3D_Character()
    {
        Application.OpenURL("https://store.example/lists/character-collection");
    }
    /// <summary>
    /// 跳到上古战场免费资源列表
    /// </summary>
    public void GoURL_Free()
    {
        Application.OpenURL("https://store.example/lists/free-assets");
    }
}
