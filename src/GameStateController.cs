/*
 * Holds the run's state machine as a singleton that survives scene loads. A controller created by
 * a later scene takes the coin-doubler flag and starting coin count from the old one and destroys
 * it, so one run can span several levels; only the first controller starts a fresh run. Pause and
 * Resume freeze and restore time along with the earlier state. KillHero and ReviveHero move
 * between Playing and GameOver. EndGame records the coin average, analytics and Play Games
 * results, then destroys the controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class GameStateController : MonoBehaviour
{
	public enum GameState { BeginAnimation, Playing, Surfing, Paused, GameOver, FlyingAway };
	public GameState CurrentState { get; private set; }

	public HeroControls Hero;
	public EnemySpawner EnemySpawner;
	public BeeSpawner BeeSpawner;

	public GameObject ArtifactInHand, ArtifactOnWall;

	public PanelGameOverController PanelGameOver;
    public GameObject PanelPause;
    public Animator HearBreakAnimator;
    public AudioSource ReviveSound;

    public bool CoinDoublerActive;
	public int CoinsAtGameStart;

    public static GameStateController Instance { get; private set; }

	private Animator heroAnimator;
	/// <summary>
	/// State restored by Resume. Only BeginAnimation, Playing or Surfing is ever saved here.
	/// </summary>
	private GameState pausedFromState;
	/// <summary>
	/// True only for the first controller of a run, not for one that replaces an earlier instance.
	/// </summary>
	private bool freshRun;

	void Awake ()
    {
        // A controller carried over from the previous scene hands its run data to this one and is
        // destroyed, leaving only the newest.
        if (Instance != null)
        {
            CoinDoublerActive = Instance.CoinDoublerActive;
            CoinsAtGameStart = Instance.CoinsAtGameStart;
            Destroy(Instance.gameObject);
        }
        else
        {
            freshRun = true;
            GameData.Instance.DistanceFromPastLevels = 0;
            GameData.Instance.Distance = 0;

            // A fresh run uses up one stored coin doubler if any remain, and the flag stays set
            // for the whole run.
            if (GameData.Instance.CoinDoublers > 0)
            {
                GameData.Instance.CoinDoublers--;
                CoinDoublerActive = true;
            }
            else
            {
                CoinDoublerActive = false;
            }
        }

        Instance = this;
        DontDestroyOnLoad(this);

        CurrentState = GameState.BeginAnimation;
    }

	void Start () {
		heroAnimator = Hero.GetComponentInChildren<Animator> ();
		Application.targetFrameRate = 60;
        StartCoroutine(ArtifactOnWallAnimationCoroutine());

        // Only a fresh run takes its starting coins, counts a game and resets the per-game quests.
        if (!freshRun)
            return;
        CoinsAtGameStart = GameData.Instance.Coins;
        QuestManager.Instance.IncreaseProgress(QuestType.PlayGames, 1);
        QuestManager.Instance.EndGame();
    }

	private IEnumerator ArtifactOnWallAnimationCoroutine () {
		Hero.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		// Waits at least 0.2 real seconds, and then until the artifact in hand is active, before
		// removing the one on the wall.
		yield return new WaitForSecondsRealtime (0.2f);
		while (!ArtifactInHand.activeSelf) {
			yield return null;
		}
		Destroy (ArtifactOnWall);
	}
    // Update is called once per frame
    void Update ()
    {
	if (CurrentState == GameState.BeginAnimation) {
	    // Play begins once the hero's animator leaves states tagged Begin.
	    if (!heroAnimator.GetCurrentAnimatorStateInfo (0).IsTag ("Begin")) {
		CurrentState = GameState.Playing;
	    }
	}

	if (Input.GetKeyDown (KeyCode.Escape)) Pause ();
    }

    private void OnApplicationFocus(bool pauseStatus)
    {
        // Any focus change, gained or lost, requests a pause. Pause ignores states that cannot be
        // paused.
        if (PanelPause != null) Pause();
    }

    public void Pause()
    {
	    // A second Pause while already paused returns here, so pausedFromState is not overwritten
	    // with Paused.
	    switch (CurrentState)
	    {
	    	case GameState.BeginAnimation:
	    	case GameState.Playing:
	    	case GameState.Surfing:
	    		pausedFromState = CurrentState;
	    		break;
		    default:
		    	return;
	    }
		

	    CurrentState = GameState.Paused;
        Time.timeScale = 0;
        PanelPause.SetActive(true);
    }

    public void Resume()
    {
	    if(CurrentState != GameState.Paused)
	    	return;

		CurrentState = pausedFromState;
        Time.timeScale = 1;
        PanelPause.SetActive(false);
    }

	public void StartSurfing () {
		CurrentState = GameState.Surfing;
		foreach (Enemy enemy in EnemySpawner.SpawnedEnemies) {
			if (enemy != null) enemy.Die();
		}
	}

	public void StopSurfing () {
		CurrentState = GameState.Playing;
	}

    public void EndGame()
    {
		int coinsGained = GameData.Instance.Coins - CoinsAtGameStart;
		// The gain is halved when the doubler is active, so a gain of 80 counts as 40.
		if (CoinDoublerActive)
			coinsGained /= 2;

		// Moving average that gives the new game one tenth of the weight. An average of 30 and a
		// gain of 50 give (270 + 50) / 10 = 32.
		GameData.Instance.AverageCoinPerGame = ((GameData.Instance.AverageCoinPerGame * 9f) + coinsGained) / 10f;

        // The intro scene sends no analytics or Play Games results.
        if (SceneManager.GetActiveScene().name != "intro")
        {
            int distanceTravelled = GameData.Instance.Distance;
            Analytics.CustomEvent("gameOver", new Dictionary<string, object>
            {
            { "coins", coinsGained},
            {"distance", distanceTravelled},
            {"zone", SceneManager.GetActiveScene().name},
            {"time", Time.timeSinceLevelLoad}
            });

            if (GooglePlayGamesManager.Instance != null)
            {
                GooglePlayGamesManager.Instance.PostScore(Leaderboard.BestDistance, GameData.Instance.BestDistance);
                GooglePlayGamesManager.Instance.IncrementAchievement(Achievement.Travel1000Meters, distanceTravelled);
                GooglePlayGamesManager.Instance.IncrementAchievement(Achievement.Travel5000Meters, distanceTravelled);
                GooglePlayGamesManager.Instance.IncrementAchievement(Achievement.Travel25000Meters, distanceTravelled / 10);
                // Thresholds are nested, so 600 meters unlocks 250 and 500 but not 1000.
                if (distanceTravelled >= 250)
                {
                    GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Meters250);
                    if (distanceTravelled >= 500)
                    {
                        GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Meters500);
                        if (distanceTravelled >= 1000)
                        {
                            GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Meters1000);
                        }
                    }
                }
            }
        }

		Destroy(gameObject);
	}

    public void KillHero()
    {
		// The hero can die only in Playing. Surfing, pauses, the begin animation and an ongoing
		// revive are ignored.
		if(CurrentState != GameState.Playing)
			return;

		Hero.Die ();
		CurrentState = GameState.GameOver;
		PanelGameOver.gameObject.SetActive (true);
    }

    public void StartFlyingAway()
    {
		if(CurrentState != GameState.Playing)
			return;

		Hero.enabled = false;
		var rigidbody = Hero.GetComponent<Rigidbody2D>();
		rigidbody.bodyType = RigidbodyType2D.Static;
		rigidbody.velocity = Vector2.zero;
		CurrentState = GameState.FlyingAway;
    }

	public int GetHeroFloorIndex () {
		// Floor by hero height: below 9 is 0, below 19 is 1, anything else is 2.
		if (Hero.transform.position.y < 9)
			return 0;
		if (Hero.transform.position.y < 19)
			return 1;
		return 2;
	}

	public void ReviveHero () {
		// Works only from GameOver, and the state stays GameOver until the revive coroutine ends,
		// so repeated revives do nothing.
		if (CurrentState != GameState.GameOver)
			return;

		Hero.Revive ();
		foreach (Enemy enemy in EnemySpawner.SpawnedEnemies) {
            if (enemy != null)
                enemy.Die();
		}

		PanelGameOver.gameObject.SetActive (false);
        ReviveSound.Play();

        QuestManager.Instance.IncreaseProgress(QuestType.Revive, 1);

        StartCoroutine(ReviveHeroCoroutine());
	}

    IEnumerator ReviveHeroCoroutine()
    {
        var heroRigidbody = Hero.GetComponent<Rigidbody2D>();
        // The hero is held Static and raised 4 units with ease-out over about 2 seconds of scaled
        // time (3 units by the halfway point). Physics then resumes and the state returns to
        // Playing.
        heroRigidbody.bodyType = RigidbodyType2D.Static;
        heroRigidbody.velocity = Vector2.zero;
        var startPosition = Hero.transform.localPosition;
        HearBreakAnimator.gameObject.SetActive(true);

    	for(var t = 0f; t < 1; t += Time.deltaTime / 2)
    	{
            var tsqr = 1 - (1 - t) * (1 - t);
            Hero.transform.localPosition = startPosition + new Vector3(0, tsqr * 4);
            yield return null;
    	}
        HearBreakAnimator.gameObject.SetActive(false);
        heroRigidbody.bodyType = RigidbodyType2D.Dynamic;
		CurrentState = GameState.Playing;
    }
}
