/*
 * Shows and handles a revive button that spends a stored extra life if there is one, and otherwise
 * offers a single rewarded ad. OnEnable refreshes the badge and ad icon each time the button
 * appears. Clicked picks between the two paths, and AdsWatched is the callback for the ad. Both
 * paths revive through DoRevive, which resets this object's animator before asking
 * GameStateController to revive the hero.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ExtraLifeButtonController : MonoBehaviour
{
    private const string AdPlacementId = "getExtraLife";

    public Image BadgeImage;
    public Text BadgeText;
    public Image AdsIcon;

    public Color InactiveColor;
    public Color ActiveColor;

    /// <summary>
    /// Set only after an ad finishes and never cleared here, so at most one ad revive is granted
    /// while this component lives.
    /// </summary>
    private bool adsUsedThisGame = false;

    private void OnEnable()
    {
        if (GameData.Instance.ExtraLifes > 0)
        {
            AdsIcon.gameObject.SetActive(false);
            BadgeImage.color = ActiveColor;
            BadgeText.text = GameData.Instance.ExtraLifes.ToString();
        }
        else
        {
            // With zero lives the badge uses InactiveColor, and the ad icon appears only when the
            // placement is ready and no ad has revived yet.
            AdsIcon.gameObject.SetActive(Advertisement.IsReady(AdPlacementId) && !adsUsedThisGame);
            BadgeImage.color = InactiveColor;
            BadgeText.text = "0";
        }    
    }

    public void Clicked()
    {
        if (GameData.Instance.ExtraLifes > 0)
        {
            GameData.Instance.ExtraLifes--;
            DoRevive();
            Analytics.CustomEvent("revivedForLifes");
        }
        else
        {
            // If ads are not initialized and no ad was used, the click does nothing and shows no
            // message.
            if (Advertisement.isInitialized && !adsUsedThisGame)
            {
                ShowOptions options = new ShowOptions { resultCallback = AdsWatched };
                Advertisement.Show(AdPlacementId, options);
            }
            else if (adsUsedThisGame)
            {
                MessagesManager.Instance.ShowMessage(Localizer.Get("You have already watched ad this game"));
            }
        }
    }

    private void AdsWatched(ShowResult result)
    {
        // Only a finished ad revives. A skipped ad does nothing, and a failed ad shows a
        // connection hint.
        if (result == ShowResult.Finished)
        {
            DoRevive();
            adsUsedThisGame = true;
            Analytics.CustomEvent("revivedForAds");
        }
        else if (result == ShowResult.Failed)
        {
            MessagesManager.Instance.ShowMessage(Localizer.Get("Error showing ad, check your connection"));
        }
    }

    private void DoRevive()
    {
        Animator heroAnimator = GetComponent<Animator>();
        // A zero-length crossfade followed by Update(0) puts the animator into the Normal state in
        // this same frame, before ReviveHero runs.
        heroAnimator.CrossFade("Normal", 0);
        heroAnimator.Update(0);
        GameStateController.Instance.ReviveHero();
    }
}
