/*
 * Rating prompt that either opens the app's store page or closes itself, logging an analytics
 * event for either answer.
 */
using UnityEngine;

public class RateAppDialog : MonoBehaviour 
{
    public void RateApp ()
    {
        Application.OpenURL("market://details?id=com.example.clydesescape");
        UnityEngine.Analytics.Analytics.CustomEvent("rateAppYes");
    }

    public void Close ()
    {
        Destroy(gameObject);
        UnityEngine.Analytics.Analytics.CustomEvent("rateAppNo");
    }
}
