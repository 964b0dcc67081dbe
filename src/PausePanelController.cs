/*
 * Pause panel buttons: leave to the menu, or resume the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PausePanelController : MonoBehaviour {
    public Button ResumeButton;

    public void Menu () {
        GameStateController.Instance.EndGame ();
        // Time scale is global and lasts across scene loads, so it is set back to 1 before the
        // menu loads.
        Time.timeScale = 1;
        SceneManager.LoadScene("menu");
    }

    public void Resume () {
        var animator = ResumeButton.GetComponent<Animator> ();
        // A zero-length CrossFade plus Update(0) applies the Normal state at once, without waiting
        // for a frame.
        animator.CrossFade ("Normal", 0);
        animator.Update (0);
        GameStateController.Instance.Resume ();
    }
}
