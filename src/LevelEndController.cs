/*
 * Runs the end-of-level balloon. When the player touches it, it banks the distance and reports
 * analytics and quest progress. A coroutine then lifts the hero away and pays a 50-coin reward
 * over about three seconds. Meanwhile the next zone loads in the background, and the scene
 * switches to it once the reward is paid. The next zone is the following one until three are open;
 * after that it is a random zone other than the current one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LevelEndController : MonoBehaviour
{
    public Transform HeroAttachPoint;

    private bool usedUp;

    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // usedUp makes the balloon fire only once, even if the player triggers it again.
        if (!usedUp && other.gameObject.CompareTag("Player"))
        {
            StartCoroutine(FlyAwayCoroutine());
            // Banks the distance so far, which already holds the past levels, so the count
            // continues across levels.
            GameData.Instance.DistanceFromPastLevels = GameData.Instance.Distance;
            Analytics.CustomEvent("baloonUsed", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "distance", GameData.Instance.Distance },
                { "zone", SceneManager.GetActiveScene().name }
            });
            IncreaseQuestProgress();
            usedUp = true;
        }
    }

    private static void IncreaseQuestProgress()
    {
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 1:
                QuestManager.Instance.IncreaseProgress(QuestType.FinishWoods, 1);
                break;
            case 2:
                QuestManager.Instance.IncreaseProgress(QuestType.FinishCave, 1);
                break;
            case 3:
                QuestManager.Instance.IncreaseProgress(QuestType.FinishDesert, 1);
                break;
        }
    }

    private IEnumerator FlyAwayCoroutine()
    {
        var hero = GameStateController.Instance.Hero;
        var heroTransform = hero.transform;

        // Parenting to the attach point with zero local position makes the hero ride along with
        // the balloon's animation.
        heroTransform.SetParent(HeroAttachPoint, false);
        heroTransform.localPosition = Vector3.zero;

        hero.GetComponentInChildren<Animator>().SetBool("surfing", true);
        animator.SetTrigger("fly");
        // Stops the camera rig from following the hero's x.
        Camera.main.GetComponentInParent<HeroFollower>().enabled = false;
        GameStateController.Instance.StartFlyingAway();
        
        AsyncOperation loading = SceneManager.LoadSceneAsync(GetNextScene());
        // The scene loads in the background but does not switch in until the reward loop finishes.
        loading.allowSceneActivation = false;

        int coinsGiven = 0;
        // i grows by a third of each unscaled frame time, so the loop lasts about three seconds.
        // The coins due are floor(i × 50); for example, i 0.3 gives 15.
        for (float i = 0; i < 1; i += Time.unscaledDeltaTime / 3)
        {
            int coinsGivenTarget = (int) (i * 50);
            if (coinsGiven < coinsGivenTarget)
            {
                GameData.Instance.Coins += coinsGivenTarget - coinsGiven;
                coinsGiven = coinsGivenTarget;
                // The popup and sound play only when the running total lands on a multiple of
                // four; a frame that skips past one shows none.
                if (coinsGiven % 4 == 0)
                {
                    Instantiate(hero.CoinPlusOnePrefab, heroTransform.position, Quaternion.identity);
                    hero.CoinCollectSound.PlayOneShot(hero.CoinCollectSound.clip);
                }
            }
            yield return null;
        }
        
        // The loop can end short of 50, for example at 49, so the remainder is paid here.
        if (coinsGiven < 50)
        {
            GameData.Instance.Coins += 50 - coinsGiven;
        }
        
        loading.allowSceneActivation = true;
    }

    private static int GetNextScene()
    {
        var currentZone = GameData.Instance.LastOpenedZone;
        int scene;
        if (currentZone == 3)
        {
            // Random.Range with ints excludes 4, so this picks scene 1, 2 or 3, never the current
            // scene's build index.
            do
            {
                scene = Random.Range(1, 4);
            } while (scene == SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            // Before all three are open, the next zone is the following one, and it is recorded as
            // opened.
            scene = ++currentZone;
            GameData.Instance.LastOpenedZone = scene;
        }

        if (GooglePlayGamesManager.Instance != null)
        {
            switch (scene)
            {
                case 2:
                    GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.UnlockCave);
                    break;
                case 3:
                    GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.UnlockDesert);
                    break;
            }
        }

        return scene;
    }
}
