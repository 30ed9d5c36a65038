/*
 * Runs the driving scene: holding the mouse or a touch scrolls the background left, adds to
 * distance and plays moving and braking sounds. At 40 units the car stops and a DOTween animation
 * plays. ClickDoor opens playingPanel, and ResumeOperating, which MIManager calls, lets driving
 * continue. At 89 units fireworks play, and their LightComplete event calls Complete, which shows
 * the dialog and adds coins.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GM : MonoBehaviour
{
    public static GM Instance;

    /// <summary>
    /// isPlayEnable turns false at the 40-unit stop and stays false, which lets the 89-unit check
    /// run. isMoveEnable gates input and is restored only by ResumeOperating.
    /// </summary>
    private bool isPlayEnable = true;

    private bool isMoveEnable = true;

    [SerializeField] private RectTransform bgRectTr;

    [SerializeField] private float speed;

    /// <summary>
    /// Accumulates speed times seconds. It is reset to 0 at the finish so that the 89-unit branch
    /// does not repeat on the next frame.
    /// </summary>
    private float distance = 0;

    [SerializeField] private GameObject playingPanel;

    [SerializeField] private GameObject[] cars;

    [Header("Tween")]

    [SerializeField] private DOTweenAnimation doAnim;

    [SerializeField] private GameObject completeDialog;

    [SerializeField] private AudioClip carLoadingAudio;

    [SerializeField] private AudioClip carMovingAudio;

    [SerializeField] private AudioClip carBrakeAudio;

    [SerializeField] private AudioClip completeAudio;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        completeDialog.SetActive(false);
        AudioManager.Instance.ReplayBgm();
        AudioManager.Instance.PlayEffect(carLoadingAudio, true, 0.7f);
        for (int i = 0; i < cars.Length; i++)
        {
            // Only the car matching PlayerData.Instance.CarId is shown. The same index picks the
            // part panels in LoadCar and the instrument in MIManager.
            if (i == PlayerData.Instance.CarId)
            {
                cars[i].SetActive(true);
            }
            else
            {
                cars[i].SetActive(false);
            }
        }
    }

    void Update()
    {
        if (Input.GetMouseButton(0) && isMoveEnable)
        {
            bgRectTr.Translate(Vector3.left * speed * Time.deltaTime);
            distance += speed * Time.deltaTime;
            // Called on every held frame. PlayEffect with isShot false restarts only when the clip
            // changes, so the moving sound keeps playing.
            AudioManager.Instance.PlayEffect(carMovingAudio, false, 0.7f);
        }
        if (Input.GetMouseButtonUp(0) && isMoveEnable)
        {
            AudioManager.Instance.StopEffect();
            AudioManager.Instance.PlayEffect(carBrakeAudio, true, 0.7f);
        }
        if (distance >= 40 && isPlayEnable)
        {
            isPlayEnable = false;
            isMoveEnable = false;
            AudioManager.Instance.StopEffect();
            AudioManager.Instance.PlayEffect(carBrakeAudio, true, 0.7f);
            doAnim.DOPlay();
        }

        if (distance >= 89 && !isPlayEnable)
        {
            isMoveEnable = false;
            AudioManager.Instance.StopEffect();
            AudioManager.Instance.PlayEffect(carBrakeAudio, true, 0.7f);
            FireWorkManager.Instance.LightFirework();
            // Complete unsubscribes itself, so each finish adds and removes one handler.
            FireWorkManager.Instance.LightComplete += Complete;
            distance = 0;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape leaves for the lobby only while playingPanel is hidden.
            if (!playingPanel.activeSelf)
            {
                SDK_Manager.instance.ShowInsert();
                SceneManager.LoadScene("Lobby");
            }
        }
    }

    private void Complete()
    {
        AudioManager.Instance.PlayEffect(completeAudio, true, 0.7f);
        SDK_Manager.instance.ShowInsert();
        completeDialog.SetActive(true);
        PlayerData.Instance.Coin += 5;
        FireWorkManager.Instance.LightComplete -= Complete;
    }

    public void RestartGame(int key)
    {
        AudioManager.Instance.PlayBtnAudio();
        // A key of 1 makes LobbyManager.Start open the car selection panel on arrival.
        LobbyManager.LobbyKey = key;
        SceneManager.LoadScene("Lobby");
    }

    public void ClickDoor()
    {
        playingPanel.SetActive(true);
        bgRectTr.Translate(Vector3.left * 8);
        AudioManager.Instance.PauseBgm();
        AudioManager.Instance.PlayBtnAudio();
    }

    public void ResumeOperating()
    {
        isMoveEnable = true;
        AudioManager.Instance.PlayBgm();
        AudioManager.Instance.PlayEffect(carLoadingAudio, true, 0.7f);
    }
}
