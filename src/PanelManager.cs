/*
 * Keeps a stack of panels with only the top one active. ShowPanel hides the current top and pushes
 * the new panel, and HidePanel pops back to the previous one. The default panel is pushed in Awake
 * and, because HidePanel pops only while two or more remain, it is never popped.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelManager : MonoBehaviour
{
    public static PanelManager Instance;

    [SerializeField] private GameObject defaultPanel;

    private Stack<GameObject> panelStack;

    private void Awake()
    {
        Instance = this;
        panelStack = new Stack<GameObject>();
        ShowPanel(defaultPanel);
    }

    public void ShowPanel(GameObject panel)
    {
        if (panelStack.Count > 0)
        {
            panelStack.Peek().SetActive(false);
        }
        panel.SetActive(true);
        panelStack.Push(panel);
    }

    public void HidePanel()
    {
        if (panelStack.Count > 1)
        {
            panelStack.Pop().SetActive(false);
            panelStack.Peek().SetActive(true);
        }
        else
        {
           //已在主界面 交给SDK处理返回键
           SDK_Manager.instance.OnPressBack();
        }
    }
}
