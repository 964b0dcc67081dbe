/*
 * Keeps only the child whose index equals the active scene's build index minus one, e.g. child 1
 * in scene 2, and destroys the rest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppearanceByZone : MonoBehaviour
{
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if ( i != SceneManager.GetActiveScene().buildIndex - 1)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
