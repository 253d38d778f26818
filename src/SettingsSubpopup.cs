/*
 * Runs the settings submenu for sound and music: it toggles mute, writes volumes to
 * Managers.Audio, and saves them to Settings on close. Each channel has a volume slider and a
 * muted slider, and the mute state decides which of the two is active. Volume changes play a menu
 * click as feedback, limited to roughly one click per tenth of the range. ResetHelp clears the
 * shown flags of the tutorial messages so that they can appear again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsSubpopup : MonoBehaviour
{
    [SerializeField] private Button ToggleSoundButton;
    [SerializeField] private Slider MusicVolumeSlider;
    [SerializeField] private Slider MusicMutedSlider;
    [SerializeField] private Slider SoundsVolumeSlider;
    [SerializeField] private Slider SoundsMutedSlider;
    [SerializeField] private MainMenuPopup MainMenuPopup;

    /// <summary>
    /// Saving is skipped until Open has loaded the prefs, so closing before any Open cannot write
    /// the audio manager's values over the stored ones.
    /// </summary>
    private bool playerPrefsLoaded;
    private float clickedAtSoundsVolume;
    private float clickedAtMusicVolume;
    /// <summary>
    /// Just under 0.1, so a change of 0.1 still reaches it when float rounding leaves the
    /// difference slightly short.
    /// </summary>
    private const float FeedbackRate = 0.099f;

    public void Open()
    {
        // -1 means no feedback click has played yet, so the next volume change always plays one.
        clickedAtSoundsVolume = -1;
        clickedAtMusicVolume = -1;
        LoadPlayerPrefs();
        gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(ToggleSoundButton.gameObject);
    }

    public void Close()
    {
        SavePlayerPrefs();
        MainMenuPopup.Open();
        gameObject.SetActive(false);
    }

    public bool IsOpen => gameObject.activeSelf;

    private void LoadPlayerPrefs()
    {
        SoundsVolumeSlider.value = Settings.SoundsVolume;
        MusicVolumeSlider.value = Settings.MusicVolume;
        MusicMutedSlider.gameObject.SetActive(Settings.MusicMuted);
        MusicVolumeSlider.gameObject.SetActive(!Settings.MusicMuted);
        SoundsMutedSlider.gameObject.SetActive(Settings.SoundsMuted);
        SoundsVolumeSlider.gameObject.SetActive(!Settings.SoundsMuted);
        playerPrefsLoaded = true;
    }

    private void SavePlayerPrefs()
    {
        if (!playerPrefsLoaded) return;
        // Reads from the audio manager rather than the sliders, because the handlers below write
        // straight to it.
        Settings.SoundsMuted = Managers.Audio.SoundsMute;
        Settings.SoundsVolume = Managers.Audio.SoundsVolume;
        Settings.MusicMuted = Managers.Audio.MusicMute;
        Settings.MusicVolume = Managers.Audio.MusicVolume;
    }

    public void ToggleSound()
    {
        Managers.Audio.SoundsMute = !Managers.Audio.SoundsMute;
        SoundsMutedSlider.gameObject.SetActive(Managers.Audio.SoundsMute);
        SoundsVolumeSlider.gameObject.SetActive(!Managers.Audio.SoundsMute);
        Managers.Audio.PlaySound(Sound.Menu);
    }

    public void SoundsVolume(float volume)
    {
        Managers.Audio.SoundsVolume = volume;
        // Clicks when no click has played since Open, at full volume, or after moving at least
        // FeedbackRate from the last click; from 0.50, a move to 0.55 stays silent and a move to
        // 0.60 clicks.
        if (clickedAtSoundsVolume < 0 || Managers.Audio.SoundsVolume == 1 || Mathf.Abs(Managers.Audio.SoundsVolume - clickedAtSoundsVolume) >= FeedbackRate)
        {
            clickedAtSoundsVolume = Managers.Audio.SoundsVolume;
            Managers.Audio.PlaySound(Sound.Menu);
        }
    }

    public void ToggleMusic()
    {
        Managers.Audio.MusicMute = !Managers.Audio.MusicMute;
        MusicMutedSlider.gameObject.SetActive(Managers.Audio.MusicMute);
        MusicVolumeSlider.gameObject.SetActive(!Managers.Audio.MusicMute);
        Managers.Audio.PlaySound(Sound.Menu);
    }

    public void MusicVolume(float volume)
    {
        Managers.Audio.MusicVolume = volume;
        if (clickedAtMusicVolume < 0 || Managers.Audio.MusicVolume == 1 || Mathf.Abs(Managers.Audio.MusicVolume - clickedAtMusicVolume) >= FeedbackRate)
        {
            clickedAtMusicVolume = Managers.Audio.MusicVolume;
            Managers.Audio.PlaySound(Sound.Menu);
        }
    }

    public void ResetHelp()
    {
        // Each help text's stable hash must match the key ShowHelp stored; a message left out of
        // this list stays marked as shown.
        Settings.ResetMessageShown(Constants.Help.ChangingSeeds.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.CopsPrompt.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.DeerPrompt.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.Harvesting.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.Intro.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.MalePlantsPrompt.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.Movement.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.Planting.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.RushOrderPrompt.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.Seeds.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.SourDiesel.GetStableHashCode());
        Settings.ResetMessageShown(Constants.Help.WhiteWidow.GetStableHashCode());
    }
}
