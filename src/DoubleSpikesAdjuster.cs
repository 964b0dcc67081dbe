/*
 * Places the spikes and coins once by the hero's floor, then removes itself. Floor 0 puts spikes
 * at -5 and coins at -15, floor 1 swaps them, and floor 2 puts spikes at -5 and coins at 5. Any
 * other floor leaves both unchanged.
 */
using UnityEngine;

public class DoubleSpikesAdjuster : MonoBehaviour
{
    public Transform Spikes;
    public Transform Coins;

    void Start()
    {
        switch(GameStateController.Instance.GetHeroFloorIndex())
        {
            case 0:
                Spikes.localPosition = new Vector3(Spikes.localPosition.x, -5);
                Coins.localPosition = new Vector3(Coins.localPosition.x, -15);
                break;
            case 1:
                Spikes.localPosition = new Vector3(Spikes.localPosition.x, -15);
                Coins.localPosition = new Vector3(Coins.localPosition.x, -5);
                break;
            case 2:
                Spikes.localPosition = new Vector3(Spikes.localPosition.x, -5);
                Coins.localPosition = new Vector3(Coins.localPosition.x, 5);
                break;
        }

        Destroy(this);
    }
}
