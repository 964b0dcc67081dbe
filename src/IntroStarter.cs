/*
 * On the first launch, loads the intro scene and records that in player prefs; on later launches
 * this object destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroStarter : MonoBehaviour
{
    private void Start()
    {
        if (PlayerPrefs.GetInt("IntroPlayed", 0) == 0)
        {
            SceneManager.LoadScene("intro");
            PlayerPrefs.SetInt("IntroPlayed", 1);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
