/*
 * Wires a button to play a rewarded Unity Ads placement and registers a new AdsListener for each
 * showing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GameAds : MonoBehaviour
{
    /// <summary>
    /// Static so that AdsListener can unregister itself when the ad finishes.
    /// </summary>
    public static AdsListener adsListener;
    public Button play;

    void Start()
    {
        play.onClick.AddListener(delegate { ShowAds(); });
    }

    // Update is called once per frame
    void Update()
    {

    }

    void ShowAds()
    {
        // Nothing happens while an ad is already showing or when none is ready.
        if (!Advertisement.isShowing)
        {
            if (Advertisement.IsReady("Rewarded_Android"))
            {
                adsListener = new AdsListener();
                Advertisement.AddListener(adsListener);
                Advertisement.Show("Rewarded_Android");
            }
        }
    }
}
