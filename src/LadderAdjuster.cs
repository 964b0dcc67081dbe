/*
 * On start, shows either the upper or the lower ladder. The pick is random, with odds set by the
 * hero's floor, and the component then removes itself so the choice runs once.
 */
using UnityEngine;

public class LadderAdjuster : MonoBehaviour
{
    public GameObject LadderU;

    public GameObject LadderL;

    private void Start()
    {
        if (IsUpperLadder())
        {
            LadderU.SetActive(true);
            LadderL.SetActive(false);
        }
        else
        {
            LadderU.SetActive(false);
            LadderL.SetActive(true);
        }
        Destroy(this);
    }

    private static bool IsUpperLadder()
    {
        // Upper chance is 10% on floor 0, 65% on floor 1, 50% on floor 2 and none on any other
        // floor.
        switch (GameStateController.Instance.GetHeroFloorIndex())
        {
            case 0:
                return Random.value > 0.9;
            case 1:
                return Random.value > 0.35;
            case 2:
                return Random.value > 0.50;
            default:
                return false;
        }
    }
}
