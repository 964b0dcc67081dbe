/*
 * Settings panel that restores each toggle from PlayerPrefs on start. When a toggle handler runs,
 * it applies the change to the audio mixer, the running game or the HUD and stores it back. The
 * hand choice is read from the toggle group rather than from the toggle that fired, so either hand
 * handler stores the same result. Analytics events record the animation and hand choices.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsPanelController : MonoBehaviour 
{
    public AudioMixerGroup Mixer;
    public Toggle MusicToggle;
    public Toggle SoundToggle;
    public Toggle SkipPlaceAnimationToggle;
    public HandSideSelector Hud;
    public Toggle RightHandToggle;
    public Toggle LeftHandToggle;
    public GameObject SignInGoogleButton;
    private ToggleGroup toggleGroup;

    public void ToggleMusic(bool enabled)
    {
        // 0 dB is full volume and -80 dB is silent for this mixer parameter.
        Mixer.audioMixer.SetFloat("musicVolume", enabled ? 0 : -80);
        PlayerPrefs.SetInt ("MusicEnabled", enabled ? 1 : 0);
    }

    public void ToggleSound(bool enabled)
    {
        Mixer.audioMixer.SetFloat("effectsVolume", enabled ? 0 : -80);
        PlayerPrefs.SetInt ("SoundEnabled", enabled ? 1 : 0);
    }

    public void ToggleSkipPlaceAnimation(bool enabled)
    {
        PlayerPrefs.SetInt("SkipPlaceAnimation", enabled ? 1 : 0);
        var data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("toggled", enabled.ToString());
        UnityEngine.Analytics.Analytics.CustomEvent("animationToggled", data);

        var game = GameObject.FindObjectOfType<GameManager>();
        // Applies the setting to a GameManager in the scene when there is one.
        if (game != null)
        {
            game.PlaceAnimationDisabled = enabled;
        }

    }

    public void ToggleRightHand(bool enabled)
    {
        // The group's first active toggle decides the hand, and LeftHandMode stores 1 for left and
        // 0 for right.
        PlayerPrefs.SetInt("LeftHandMode", toggleGroup.ActiveToggles().First() == LeftHandToggle ? 1 : 0);
        Hud.SetHand(toggleGroup.ActiveToggles().First() == LeftHandToggle);
        var data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("toggled", "right");
        UnityEngine.Analytics.Analytics.CustomEvent("handToggled", data);
    }

    public void ToggleLeftHand(bool enabled)
    {
        PlayerPrefs.SetInt("LeftHandMode", toggleGroup.ActiveToggles().First() == LeftHandToggle ? 1 : 0);
        Hud.SetHand(toggleGroup.ActiveToggles().First() == LeftHandToggle);
        var data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("toggled", "left");
        UnityEngine.Analytics.Analytics.CustomEvent("handToggled", data);
    }

    public void SignInGoogle ()
    {
        GooglePlayGamesManager.Instance.SignIn();  
    }
    
	void Start () 
	{
	    // Found here because both hand handlers read it.
	    toggleGroup = GetComponentInChildren<ToggleGroup>();
        // The defaults are music and sound on, skip animation off and right hand.
        bool musicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) > 0;
	    MusicToggle.isOn = musicEnabled;
        bool soundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) > 0;
        SoundToggle.isOn = soundEnabled;
        bool skipAnimation = PlayerPrefs.GetInt("SkipPlaceAnimation", 0) > 0;
        SkipPlaceAnimationToggle.isOn = skipAnimation;
        bool isLeftHand = PlayerPrefs.GetInt("LeftHandMode", 0) > 0;
        LeftHandToggle.isOn = isLeftHand;
        RightHandToggle.isOn = !isLeftHand;
    }
    

    void OnEnable ()
    {
        // This only hides the button, and nothing here shows it again.
        if (GooglePlayGamesManager.Instance.IsSignedIn)
        {
            SignInGoogleButton.SetActive(false);
        }
    }
}
