/*
 * Game over panel. On enable it slides up from below over about a second and shows the badge when
 * this run's distance equals the best distance. Its buttons end the game before loading a scene,
 * or open Google Play achievements and leaderboard.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelGameOverController : MonoBehaviour {
	public GameObject NewHighscoreBadge;

	private RectTransform rectTransform;
	private float canvasHeight;
	private Vector2 oldPosition;

	private void OnEnable () {
		rectTransform = (RectTransform) transform;
		canvasHeight = ((RectTransform)GetComponentInParent <Canvas>().transform).rect.height;
		StartCoroutine (MoveUpCoroutine ());

		// Equality also holds when the run only ties an earlier best.
		NewHighscoreBadge.SetActive(GameData.Instance.Distance == GameData.Instance.BestDistance);
	}

	private void OnDisable () {
		// Puts the panel back at its resting place if it is disabled mid-slide.
		rectTransform.anchoredPosition = oldPosition;
	}

	IEnumerator MoveUpCoroutine () {
		// Runs at once inside StartCoroutine, before the first yield, so oldPosition is set before
		// any frame moves the panel.
		oldPosition = rectTransform.anchoredPosition;

		// t advances by frame time, so the slide lasts about one second; offset is -(1-t)² ×
		// height/2: half the canvas below at t=0, an eighth at t=0.5.
		for (var t = 0f; t < 1f; t += Time.deltaTime) {
			rectTransform.anchoredPosition = oldPosition + new Vector2 (0f, -(1f - t) * (1f - t) * canvasHeight / 2);
			yield return null;
		}

		// Snaps to the exact resting place, since the last step stops short of t=1.
		rectTransform.anchoredPosition = oldPosition;
	}

	public void Menu () {
		GameStateController.Instance.EndGame ();
		SceneManager.LoadScene ("menu");
	}

	public void Again() {
		GameStateController.Instance.EndGame ();
		QuestManager.Instance.IntroMode = false;
		// Loads the scene by build index saved as CurrentZone, 1 if none is saved.
		SceneManager.LoadScene(PlayerPrefs.GetInt("CurrentZone", 1));
	}

	public void ShowAchievements () {
		GooglePlayGamesManager.Instance.ShowAchievements ();
	}

	public void ShowLeaderboard () {
		GooglePlayGamesManager.Instance.OpenLeaderboard (Leaderboard.BestDistance);
	}
}
