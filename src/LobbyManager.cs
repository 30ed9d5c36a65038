/*
 * Restarts the lobby music. If GM.RestartGame set LobbyKey to 1, it opens the car selection panel
 * once and clears the key.
 */
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    public static int LobbyKey = 0;

    [SerializeField] private GameObject selectCarPanel;

    private void Start()
    {
        AudioManager.Instance.ReplayBgm();
        if (LobbyKey == 1)
        {
            PanelManager.Instance.ShowPanel(selectCarPanel);
            LobbyKey = 0;
        }
    }

}
