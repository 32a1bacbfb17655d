/*
 * Game-over screen that shows the lucky reward earned for the wave reached, with one button back
 * to the menu and one that plays a rewarded ad. Watching the ad to the end grants the reward once
 * more before the menu loads.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIGameOver : UIBase
{
    public Text num;
    public Button btn1;
    public Button btn2;

    public static GameOverAdsListener gameOverAdsListener;

    public override void Disable()
    {
        
    }

    public override void Enable()
    {
        gameObject.SetActive(true);
        // The reward is credited here through GetNum, so each call to Enable adds it to
        // GameData.luckyNum again.
        num.text = GetNum(1).ToString();
    }

    public override void Init()
    {
        
    }

    private void Start()
    {
        btn1.onClick.AddListener(Exit);
        btn2.onClick.AddListener(Ads);
    }

    void Update()
    {
        
    }

    private void Exit()
    {
        SceneManager.LoadScene("Menu");
    }

    private void Ads()
    {
        // Runs only when no ad is playing and the placement is ready; the listener sits in a
        // static field so its callbacks can remove it.
        if (!Advertisement.isShowing && Advertisement.IsReady("Rewarded_Android"))
        {
            gameOverAdsListener = new GameOverAdsListener();
            Advertisement.AddListener(gameOverAdsListener);
            Advertisement.Show("Rewarded_Android");
        }
    }

    /// <summary>
    /// Reward is zero up to wave 20, then wave / 10 − 1 with integer division, times num: wave 35
    /// gives 3 − 1 = 2. The value is added to GameData.luckyNum as well as returned.
    /// </summary>
    public static int GetNum(int num)
    {
        int wave = CheckpointManager.GetWave();
        int j = 0;

        if (wave > 20)
        {
            j = wave / 10 - 1;
        }

        GameData.luckyNum += j * num;
        return j * num;
    }
}

public class GameOverAdsListener : IUnityAdsListener
{
    public void OnUnityAdsDidError(string message)
    {
        Advertisement.RemoveListener(UIGameOver.gameOverAdsListener);
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        // The listener removes itself first; only a fully watched ad pays the reward again, but
        // the menu loads whatever the result.
        Advertisement.RemoveListener(UIGameOver.gameOverAdsListener);
        if (showResult == ShowResult.Finished)
        {
            UIGameOver.GetNum(1);
        }
        SceneManager.LoadScene("Menu");
    }

    public void OnUnityAdsDidStart(string placementId)
    {
        
    }

    public void OnUnityAdsReady(string placementId)
    {
        
    }
}
