/*
 * Runs the main menu. It opens and closes the quests, shop and settings panels, switches shop
 * tabs, starts play in the saved zone and forwards achievement and leaderboard buttons to the
 * Google Play Games manager. Escape closes any open panel, or asks to quit when none is open.
 * Closing panels can show a one-time rate-app dialog and refreshes the coin-doubler badge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public GameObject QuestsPanel;

    public GameObject ShopPanel;

    public GameObject SettingsPanel;

    public Button ActiveSpellsShopTab;
    public Button PassiveSpellsShopTab;
    public Button BonusesShopTab;

    public GameObject X2Badge;

    public ShopItemsList ShopItemsList;

    private bool moveToBottom;

    private float timeMovementStarted;

    private void Start()
    {
        X2Badge.SetActive(GameData.Instance.CoinDoublers > 0);
        Application.targetFrameRate = 60;
    }

    private void Update()
    {
        // On Android the back button also reports as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (QuestsPanel.activeSelf || ShopPanel.activeSelf || SettingsPanel.activeSelf)
            {
                Close();
            }
            else
            {
                MessagesManager.Instance.ShowDialog(string.Empty, "Exit game?", "Yes", "No",
                    delegate(bool acc)
                    {
                        if (acc)
                        {
                            Application.Quit();
                        }
                    });
            }
        }
    }

    public void PlayButton()
    {
        // The saved zone is a scene build index; without one, scene 1 loads.
        SceneManager.LoadScene(PlayerPrefs.GetInt("CurrentZone", 1));
    }

    public void OpenQuests()
    {
        QuestsPanel.SetActive(true);
    }

    public void OpenShop()
    {
        ShopPanel.SetActive(true);
        // The shop always opens on the active-spells tab.
        OpenActiveSpellsShopTab();
    }

    public void OpenAchievements()
    {
        GooglePlayGamesManager.Instance.ShowAchievements();
    }

    public void OpenLeaderboards()
    {
        GooglePlayGamesManager.Instance.OpenLeaderboards();
    }

    public void OpenDistanceLeaderboard()
    {
        GooglePlayGamesManager.Instance.OpenLeaderboard(Leaderboard.BestDistance);
    }

    public void OpenSettings()
    {
        SettingsPanel.SetActive(true);
    }

    public void Close()
    {
        QuestsPanel.SetActive(false);
        ShopPanel.SetActive(false);
        SettingsPanel.SetActive(false);

        const int minLevelToShowRate = 4;
        const int minSecondsAfterStartToShowRate = 100;
        // The rate dialog needs level 4 or more, over 100 seconds since start and no earlier
        // showing. The flag is set as soon as it appears, so it shows at most once.
        if (GameData.Instance.Level >= minLevelToShowRate &&
            Time.time > minSecondsAfterStartToShowRate &&
            PlayerPrefs.GetInt("RateAppShown", 0) == 0)
        {
            Instantiate(Resources.Load("Rate App Dialog"), ShopPanel.transform.parent);
            PlayerPrefs.SetInt("RateAppShown", 1);
        }

        // The badge shows while any coin doublers are owned; the count may have changed in the
        // shop.
        X2Badge.SetActive(GameData.Instance.CoinDoublers > 0);
    }
    
    public void OpenActiveSpellsShopTab()
    {
        // The current tab's button is disabled to mark it; the other two are enabled.
        ActiveSpellsShopTab.interactable = false;
        PassiveSpellsShopTab.interactable = true;
        BonusesShopTab.interactable = true;
        ShopItemsList.ShowActiveSpells();
    }
    
    public void OpenPassiveSpellsShopTab()
    {
        ActiveSpellsShopTab.interactable = true;
        PassiveSpellsShopTab.interactable = false;
        BonusesShopTab.interactable = true;
        ShopItemsList.ShowPassiveSpells();
    }

    public void OpenBonusesShopTab()
    {
        ActiveSpellsShopTab.interactable = true;
        PassiveSpellsShopTab.interactable = true;
        BonusesShopTab.interactable = false;
        ShopItemsList.ShowConsumables();
    }

    public void ReplayIntro()
    {
        SceneManager.LoadScene("intro");
    }

    public void RateApp()
    {
        Application.OpenURL("market://details?id=com.calrenor.clydesescape");
    }
}
