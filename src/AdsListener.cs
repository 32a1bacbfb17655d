/*
 * Grants a random reward when a rewarded ad is watched to the end. It unregisters itself first,
 * then rolls coin, wood or population. Coin and wood scale up with every ten waves.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsListener : IUnityAdsListener
{
    public void OnUnityAdsDidError(string message)
    {
        Advertisement.RemoveListener(GameAds.adsListener);
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        // Removes the listener stored by GameAds so it does not handle later ads.
        Advertisement.RemoveListener(GameAds.adsListener);
        if (showResult != ShowResult.Finished)
        {
            return;
        }

        // The weights 70, 29 and 1 give case 0 (coin) 70%, case 1 (wood) 29% and case 2
        // (population) 1%.
        switch (PushCardRes(70, 29, 1))
        {
            case 0:
                {
                    int count = Random.Range(200, 1000 + 1);
                    // Integer division by 10: at wave 25 with a count of 500, mul = 2 × 500,
                    // giving 1500 in total.
                    int mul = CheckpointManager.GetWave() / 10 * count;
                    count += mul;
                    UIHint.Show2($"支持作者获得金币x{count}");
                    UIResources.CalCoin(count);
                }
                break;
            case 1:
                {
                    int count = Random.Range(30, 100 + 1);
                    int mul = CheckpointManager.GetWave() / 10 * count;
                    count += mul;
                    UIHint.Show2($"支持作者获得木材x{count}");
                    UIResources.CalWood(count);
                }
                break;
            case 2:
                UIHint.Show2("支持作者获得人口x1");
                UIResources.CalPopulation(1);
                break;
            default:
                break;
        }
    }

    public void OnUnityAdsDidStart(string placementId)
    {
    }

    public void OnUnityAdsReady(string placementId)
    {
    }

    // 概率数组
    private int PushCardRes(params int[] probability)
    {
        // The int Range excludes its maximum, so res falls in 1..100.
        int res = UnityEngine.Random.Range(1, 100 + 1);//1~100随机数

        int num = 0;

        // Walks from the last weight down to index 1 and returns the first index whose running
        // total reaches res. With (70, 29, 1), res 1 returns 2 and res 2–30 return 1; any other
        // res falls through to 0, so the first weight is never read.
        for (int i = probability.Length - 1; i > 0; i--)
        {
            num += probability[i];

            if (res <= num)
            {
                return i;
            }
        }

        return 0;
    }
}
