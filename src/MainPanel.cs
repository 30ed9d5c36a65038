/*
 * Acts as the root menu panel. Escape calls PanelManager.HidePanel, which forwards to the SDK back
 * handler at the bottom of the stack, and StartGame pushes nextPanel.
 */
using UnityEngine;

public class MainPanel : MonoBehaviour
{
    [SerializeField] private GameObject nextPanel;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PanelManager.Instance.HidePanel();
        }
    }

    public void StartGame()
    {
        AudioManager.Instance.PlayBtnAudio();
        PanelManager.Instance.ShowPanel(nextPanel);
    }
}
