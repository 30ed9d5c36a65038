/*
 * Toggles global sound with a pair of buttons and saves the choice in PlayerPrefs under
 * "GameMusic". Start restores the saved choice, and a missing key defaults to 1, which turns sound
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioBtnManager : MonoBehaviour
{
    [Header("声音控制的按钮")]
    public Button audio_On;
    public Button audio_Off;

    void Awake()
    {
        audio_On.onClick.AddListener(() => { AudioOn(); });
        audio_Off.onClick.AddListener(() => { AudioOff(); });
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("GameMusic", 1) >= 1)
        {
            AudioOn();
        }
        else
        {
            AudioOff();
        }
    }

    private void AudioOn()
    {
        // Only the opposite button stays visible, so audio_Off is the one shown while sound is on.
        audio_On.gameObject.SetActive(false);
        audio_Off.gameObject.SetActive(true);
        AudioListener.volume = 1;
        PlayerPrefs.SetInt("GameMusic", 1);
    }

    private void AudioOff()
    {
        audio_On.gameObject.SetActive(true);
        audio_Off.gameObject.SetActive(false);
        AudioListener.volume = 0;
        PlayerPrefs.SetInt("GameMusic", 0);
    }


}
